/*
 * Pane with a comment tab and a bookmark tab for one Word document; each tab's data context is a
 * context built for that document and kept in a property.
 */
using System.Windows.Controls;

namespace East.WordTalker.Pane
{
    /// <summary>
    /// 文書のコメントとしおり(ブックマーク)の一覧の作業ウィンドウ
    /// </summary>
    public partial class CommentBookmarkPane : UserControl
    {
        public CommentPanelContext CommentContext { get; }
        public BookmarkPanelContext BookmarkContext { get; }

        public CommentBookmarkPane(Microsoft.Office.Interop.Word.Document document)
        {
            InitializeComponent();
            this.commentTab.DataContext = this.CommentContext = new CommentPanelContext(document);
            this.bookmarkTab.DataContext = this.BookmarkContext = new BookmarkPanelContext(document);
        }

        /// <summary>
        /// コメントとしおりを文書から読み直します。
        /// </summary>
        public void Reload()
        {
            // Runs both contexts' reload commands, so both tabs reflect the document's current
            // comments and bookmarks.
            this.CommentContext.ReloadCommand.Execute();
            this.BookmarkContext.ReloadCommand.Execute();
        }
    }
}
