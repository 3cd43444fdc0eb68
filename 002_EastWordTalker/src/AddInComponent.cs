/*
 * Exposes the add-in's reading commands to COM callers. Each method forwards directly to the
 * same-named method on Globals.ThisAddIn, so all reading state and behaviour live there.
 */
namespace East.WordTalker
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach these methods only through the
    /// IAddinComponent interface and not through a generated class interface.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true), System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class AddInComponent : IAddinComponent
    {
        public void StartReading()
        {
            Globals.ThisAddIn.StartReading();
        }

        public void StopReading()
        {
            Globals.ThisAddIn.StopReading();
        }

        public void ReadBackward()
        {
            Globals.ThisAddIn.ReadBackward();
        }

        public void ReadForward()
        {
            Globals.ThisAddIn.ReadForward();
        }

        public void ReadSelection()
        {
            Globals.ThisAddIn.ReadSelection();
        }

        public void ReadSentence()
        {
            Globals.ThisAddIn.ReadSentence();
        }
    }
}
