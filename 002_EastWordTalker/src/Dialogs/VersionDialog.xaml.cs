/*
 * Shows the add-in's title, edition and version numbers. While the license is not verified, it
 * also shows the remaining trial days and a key entry for activation. Activation verifies the key,
 * stores it, reloads LicenseKeyStore and closes with DialogResult true; a rejected key keeps the
 * dialog open with an error message. Two hyperlinks open their NavigateUri through Process.Start,
 * and any failure to start it is ignored.
 */
using East.WordTalker.Common;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace East.WordTalker.Dialogs
{
    /// <summary>
    /// VersionDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class VersionDialog : Window
    {
        public VersionDialog()
        {
            InitializeComponent();

            AddInTitle.Text = AddInInfo.Title;
            AddInEdition.Text = AddInInfo.Edition;
            Version.Text = AddInInfo.Version;
            FileVersion.Text = AddInInfo.FileVersion;

            if (LicenseKeyStore.Status != LicenseStatus.Verified)
            {
                var span = LicenseKeyStore.TrialTimeSpan;
                if (span > TimeSpan.Zero)
                {
                    // One day is added because Days drops the partial day: 0 days 3 hours still
                    // shows 1.
                    trialTimeSpan.Text = string.Format("残り {0} 日です。", span.Days + 1);
                }
                else
                {
                    trialTimeSpan.Text = "終了しました。";
                }
            }
            else
            {
                trialPanel.Visibility = Visibility.Collapsed;
                // Hidden rather than Collapsed, so the button's layout space stays reserved.
                activateButton.Visibility = Visibility.Hidden;
            }
        }

        private void hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Marked handled before starting the process, so the event is not processed
                // further even if Process.Start throws.
                e.Handled = true;
                Process.Start(hyperlink.NavigateUri.ToString());
            }
            catch { }
        }

        private void hyperlink2_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                e.Handled = true;
                Process.Start(hyperlink2.NavigateUri.ToString());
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
