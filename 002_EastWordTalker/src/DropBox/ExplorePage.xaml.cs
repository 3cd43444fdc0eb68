using System.Windows.Controls;

namespace East.WordTalker.DropBox
{
  /// <summary>
  /// Interaction logic for ExplorePage.xaml
  /// </summary>
  public partial class ExplorePage : Page
  {
    /// <summary>
    /// Page shown while browsing folders.
    /// </summary>
    public ExplorePage()
    {
      this.InitializeComponent();
    }
  }
}
