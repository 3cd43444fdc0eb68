/*
 * Loads the user reading dictionary into the panel as code page 932 text. On OK it saves under a
 * wait cursor, then closes with a true result.
 */
using System.Text;
using System.Windows;
using East.WordTalker.Common;

namespace East.WordTalker.Dialogs
{
    /// <summary>
    /// ユーザー読み辞書を編集し、OK で保存してMeCab用にエクスポートします。
    /// </summary>
    public partial class DictionaryDialog : Window
    {
        public DictionaryDialog()
        {
            InitializeComponent();
            this.panel.Load(AppPath.UserDictionaryPath, Encoding.GetEncoding(932));
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            using (new WaitCursor())
            {
                this.panel.Save();
            }
            this.DialogResult = true;
        }
    }
}
