using System.Windows.Controls;

namespace East.WordTalker.Pane
{
    /// <summary>
    /// FavoritePanel.xaml の相互作用ロジック
    /// </summary>
    public partial class FavoritePanel : UserControl
    {
        /// <summary>
        /// The panel builds its own data context.
        /// </summary>
        public FavoritePanel()
        {
            InitializeComponent();
            DataContext = new FavoritePanelContext();
        }
    }
}
