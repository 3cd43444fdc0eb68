/*
 * Code-behind that only loads the XAML of the network error page.
 */
namespace East.WordTalker.AccessReading
{
	public partial class NetworkUnavailablePage
	{
		public NetworkUnavailablePage()
		{
			InitializeComponent();
		}
	}
}
