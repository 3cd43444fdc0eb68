/*
 * Explains the phonetic-guide feature and, on OK, runs Globals.ThisAddIn.InsertPhoneticGuide over
 * the active document on a BackgroundWorker while a progress bar is shown. The incremental
 * checkbox is both the argument for that run and, on closing, the stored AutoPhoneticGuide
 * preference. Cancel only requests cancellation; the worker stops after the next reported position
 * and calls Undo on the document. The window closes when the worker completes, whatever its
 * result.
 */
using East.WordTalker.Preferences;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;

namespace East.WordTalker.Dialogs
{
    /// <summary>
    /// ルビ機能の説明と、ユーザに文書全体に対してふる実行を促す
    /// </summary>
    public partial class PhoneticGuideDialog : Window
    {
        public PhoneticGuideDialog()
        {
            InitializeComponent();

            this.ProgressPanel.Visibility = Visibility.Collapsed;
            this.incrementalUpdate.IsChecked = AddInPreference.CurrentUser.AutoPhoneticGuide == AutoPhoneticGuide.Incremental;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Runs on every close, including the close triggered by worker completion, so the
            // checkbox choice is saved even when nothing was run.
            AddInPreference.CurrentUser.AutoPhoneticGuide = (incrementalUpdate.IsChecked == true) ? AutoPhoneticGuide.Incremental : AutoPhoneticGuide.Override;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            this.NoticePanel.Visibility = Visibility.Collapsed;
            this.ProgressPanel.Visibility = Visibility.Visible;

            worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            worker.WorkerReportsProgress = true;
            worker.DoWork += this.worker_DoWork;
            worker.ProgressChanged += this.worker_ProgressChanged;
            worker.RunWorkerCompleted += this.worker_RunWorkerCompleted;
            // The checkbox value travels as the worker argument, so DoWork never reads the control
            // from the background thread.
            worker.RunWorkerAsync(incrementalUpdate.IsChecked);
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (worker != null)
            {
                // Only sets CancellationPending; DoWork checks it after each position.
                worker.CancelAsync();
            }
        }

        private BackgroundWorker worker = null;

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Close();
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.progressBar.Value = e.ProgressPercentage;
            // UserState carries the document's end offset, so the bar runs from 0 to that end;
            // e.g. position 250 of end 1000 shows 25%.
            this.progressBar.Maximum = (int)e.UserState;
            this.progressText.Text = string.Format("{0}%", (e.ProgressPercentage * 100) / (int)(e.UserState));
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var myWorker = sender as BackgroundWorker;
                var doc = Globals.ThisAddIn.Application.ActiveDocument;

                e.Cancel = false;
                foreach (var position in Globals.ThisAddIn.InsertPhoneticGuide((bool)e.Argument))
                {
                    myWorker.ReportProgress(position, doc.Paragraphs.Last.Range.End);
                    if (myWorker.CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }
                }
                if (e.Cancel)
                {
                    doc.Undo();
                }
                else
                {
                    // Reporting 100 of 100 leaves the bar full and the text at 100% before
                    // completion.
                    myWorker.ReportProgress(100, 100);
                }

                e.Result = true;
                // The pause keeps the finished bar visible briefly before RunWorkerCompleted
                // closes the window.
                Thread.Sleep(500);
            }
            catch (Exception ex)
            {
                AddInTrace.TraceError("自動でルビをふるでエラーが発生しました。", ex);
                e.Result = false;
            }

        }
    }
}
