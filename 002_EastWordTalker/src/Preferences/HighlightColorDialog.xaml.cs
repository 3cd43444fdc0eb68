using System.Windows;

namespace East.WordTalker.Preferences
{
    /// <summary>
    /// ハイライトの色のダイアログ
    /// </summary>
    public partial class HighlightColorDialog : Window
    {
        /// <summary>
        /// Kept so Window_Closing saves the same instance the bindings edit.
        /// </summary>
        private HighlightColorDialogViewModel viewModel = null;

        /// <summary>
        /// ConstructorOverload
        /// </summary>
        public HighlightColorDialog()
        {
            InitializeComponent();
            DataContext = viewModel = new HighlightColorDialogViewModel();
        }

        /// <summary>
        /// ウインドウを閉じる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close, whether from the close button, Esc through IsCancel, or the
            // title bar, so no path discards edits.
            viewModel.Save();
        }

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
