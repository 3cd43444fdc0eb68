/*
 * Hosts the favorites list. It creates its own FavoritePanelContext as DataContext and passes
 * files dropped on the list to that context's drop command.
 */
using System.Windows;
using System.Windows.Controls;

namespace East.WordTalker.Pane
{
    /// <summary>
    /// FavoritePanel.xaml の相互作用ロジック
    /// </summary>
    public partial class FavoritePanel : UserControl
    {
        public FavoritePanel()
        {
            InitializeComponent();
            DataContext = new FavoritePanelContext();
        }

        /// <summary>
        /// ドロップされたファイルをお気に入りに追加します
        /// </summary>
        private void list_Drop(object sender, DragEventArgs e)
        {
            var command = ((FavoritePanelContext)DataContext).DropFavoritesCommand;
            // The DragEventArgs is the command parameter, and the command runs only when it
            // accepts that argument.
            if (command.CanExecute(e))
            {
                command.Execute(e);
            }
        }
    }
}
