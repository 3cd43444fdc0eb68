using System.Windows.Controls;

namespace East.WordTalker.DropBox
{
  /// <summary>
  /// Page shown until the user signs in; bound to LoginContext.
  /// </summary>
  public partial class LoginPage : Page
  {
    public LoginPage()
    {
      this.InitializeComponent();
    }
  }
}
