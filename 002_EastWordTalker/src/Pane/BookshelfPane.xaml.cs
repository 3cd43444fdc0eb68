/*
 * Bookshelf pane whose Dropbox section is given a new DropBoxContext as its data context when the
 * pane is built.
 */
using System.Windows.Controls;
using East.WordTalker.DropBox;

namespace East.WordTalker.Pane
{
    /// <summary>
    /// 本棚の作業ウィンドウ(最近使ったファイル、お気に入り、Dropbox、電子図書)
    /// </summary>
    public partial class BookshelfPane : UserControl
    {
        public BookshelfPane()
        {
            InitializeComponent();
            this.dropBox.DataContext = new DropBoxContext();
        }
    }
}
