/*
 * Reads text aloud one sentence at a time on a BackgroundWorker, so the caller's UI thread stays
 * free. Speak stops any current run and starts a new worker. The worker splits the text into
 * paragraphs at line breaks and into sentences after "。" or ".", and before speaking each one it
 * raises SpeakLine with the sentence and its character offset in the original text. SpeakComplete
 * follows when the run ends, whether it finished or was cancelled. Preference has to be set before
 * Speak, since the worker reads the pause and voice settings from it.
 */
using East.WordTalker.Core;
using System;
using System.ComponentModel;
using Microsoft.Office.Interop.Word;
using System.Threading;

namespace East.WordTalker.Preferences
{
    internal class BackgroundSpeaker : IDisposable
    {
        /// <summary>
        /// Replaced on each Speak; the previous one is disposed first.
        /// </summary>
        private BackgroundWorker worker;
        /// <summary>
        /// One speaker shared by every run; Stop cancels it directly as well as cancelling the
        /// worker.
        /// </summary>
        private Speaker speaker;

        /// <summary>
        /// The args carry the sentence in UserState and its character offset, not a percentage, in
        /// ProgressPercentage.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> SpeakLine;
        public event EventHandler SpeakComplete;
        public IReadingPreference Preference { get; set; }

        public BackgroundSpeaker()
        {
            this.speaker = new Speaker();
        }

        public void Dispose()
        {
            this.Stop();
            if (this.speaker != null)
            {
                this.speaker.Dispose();
                this.speaker = null;
            }
            if (this.worker != null)
            {
                this.worker.Dispose();
                this.worker = null;
            }
        }

        public void Speak(string text)
        {
            // Cancels any run in progress before anything else, so an empty text still stops
            // playback.
            this.Stop();
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            if (this.worker != null)
            {
                this.worker.Dispose();
                this.worker = null;
            }
            this.worker = new BackgroundWorker();
            this.worker.WorkerReportsProgress = true;
            this.worker.WorkerSupportsCancellation = true;
            this.worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            this.worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
            this.worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            // ProgressChanged and RunWorkerCompleted are raised through the synchronization
            // context captured here, so subscribers on a WPF dispatcher thread can touch controls
            // directly.
            this.worker.RunWorkerAsync(text);
        }

        public void Stop()
        {
            if (this.worker != null)
            {
                // Sets the flag that is polled between sentences, and the speaker is told to
                // cancel the sentence underway.
                this.worker.CancelAsync();
                this.speaker.Cancel();
            }
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The worker that runs this read; Speak may already have put a new one in this.worker.
            var worker = (BackgroundWorker)sender;
            var text = (string)e.Argument;
            var paragraphs = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            if (worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
            int offset = 0;
            foreach (var paragraph in paragraphs)
            {
                // Only a line break is added after each stop, so the sentence lengths still add up
                // to the paragraph length; for example "Hi. Yo." gives "Hi." at offset 0 and "
                // Yo." at offset 3.
                var sentences = paragraph.Replace("。", "。" + Environment.NewLine).Replace(".", "." + Environment.NewLine)
                    .Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var line in sentences)
                {
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    // Reported before speaking, so the listener can highlight the sentence while
                    // it is read.
                    worker.ReportProgress(offset, line);
                    try
                    {
                        var speakInfo = new SpeakInfo(line);
                        speakInfo.Setup(this.Preference);
                        this.speaker.Speak(speakInfo);
                    }
                    catch (OperationCanceledException)
                    {
                        // If Speak ends with OperationCanceledException, the whole run is treated
                        // as cancelled.
                        e.Cancel = true;
                        return;
                    }
                    // ReadingPause is in milliseconds; zero gives no gap between sentences.
                    Thread.Sleep(this.Preference.ReadingPause);
                    offset += line.Length;
                }
                // Counts the line break that the paragraph split removed, two characters on
                // Windows.
                offset += Environment.NewLine.Length;
            }
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (this.SpeakLine != null)
                SpeakLine(this, e);
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Raised on every ending, cancelled or not, so listeners can reset their controls in
            // one place.
            if (this.SpeakComplete != null)
                this.SpeakComplete(this, EventArgs.Empty);
        }
    }
}
