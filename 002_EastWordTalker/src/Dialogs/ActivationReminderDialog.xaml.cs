/*
 * Shows how much of the trial period is left and lets the user activate with a license key. The
 * constructor fills in the remaining-days text from LicenseKeyStore. The activate handler
 * verifies, stores and reloads the key, then closes with DialogResult true. A key that fails
 * verification leaves the dialog open with an error message.
 */
using East.WordTalker.Common;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;

namespace East.WordTalker.Dialogs
{
    /// <summary>
    /// ActivationReminderDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ActivationReminderDialog : Window
    {
        public ActivationReminderDialog()
        {
            InitializeComponent();

            var span = LicenseKeyStore.TrialTimeSpan;
            if (span > TimeSpan.Zero)
            {
                // Days counts whole days only, so one is added: a span of 2 days 5 hours shows 3.
                trialTimeSpan.Text = string.Format("残り {0} 日です。", span.Days + 1);
            }
            else
            {
                trialTimeSpan.Text = "終了しました。";
                // Once the trial is over, the cancel button only closes the dialog.
                cancelButton.Content = "閉じる";
            }
        }

        private void hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                e.Handled = true;
                Process.Start(hyperlink.NavigateUri.ToString());
            }
            catch { }
        }

        private void activateButton_Click(object sender, RoutedEventArgs e)
        {
            var key = textBox.Text;
            if (LicenseKeyStore.Verify(key))
            {
                LicenseKeyStore.StoreLic(key);
                LicenseKeyStore.Refresh();
                MessageBox.Show(Properties.Resources.ActivationFinished, Properties.Resources.ActivationTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                this.DialogResult = true;
                this.Close();
            }
            else
            {
                MessageBox.Show(Properties.Resources.ActivationFailed, Properties.Resources.ActivationTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
