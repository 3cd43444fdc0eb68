/*
 * Code-behind of a WPF window whose OK button sets DialogResult to true, which closes a window
 * shown with ShowDialog.
 */
using System.Windows;

namespace DictionaryLib.Controls {
	/// <summary>
	/// ユーザー辞書の単語(UserDicEntryContext)を編集するダイアログ
	/// </summary>
	public partial class EditDicEntryDialog : Window {
		public EditDicEntryDialog() {
			this.InitializeComponent();
		}

		private void OkButton_Click(object sender, RoutedEventArgs e) {
			this.DialogResult = true;
		}
	}
}
