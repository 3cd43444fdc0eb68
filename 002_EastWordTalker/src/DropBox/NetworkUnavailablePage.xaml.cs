using System.Windows.Controls;

namespace East.WordTalker.DropBox
{
  /// <summary>
  /// Page shown when Dropbox cannot be reached; bound to NetworkUnavailableContext.
  /// </summary>
  public partial class NetworkUnavailablePage : Page
  {
    public NetworkUnavailablePage()
    {
      this.InitializeComponent();
    }
  }
}
