/*
 * Dialog for the reading settings, with a sample-text player and buttons that open the English
 * settings dialog and the dictionary dialog as modal children. It binds to a
 * ReadingPreferenceViewModel, and the BackgroundSpeaker reads that same object for each sentence
 * it speaks. Closing stops playback and saves the view model.
 */
using System;
using System.Windows;
using East.WordTalker.Preferences;
using System.ComponentModel;
using East.WordTalker.Dialogs;

namespace East.WordTalker.Preferences
{
    /// <summary>
    /// ReadingPreferenceDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ReadingPreferenceDialog : Window
    {
        BackgroundSpeaker speaker;
        ReadingPreferenceViewModel viewModel = new ReadingPreferenceViewModel();
        public ReadingPreferenceDialog()
        {
            InitializeComponent();
            this.DataContext = this.viewModel;
            this.speaker = new BackgroundSpeaker();
            // Must be set before Speak, since the worker reads the pause and voice settings from
            // it.
            this.speaker.Preference = viewModel;
            this.speaker.SpeakLine += speaker_SpeakLine;
            this.speaker.SpeakComplete += speaker_SpeakComplete;
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            this.speaker.Stop();
            this.speaker.Dispose();
            // Window_Closing runs whether the window closes through the Close button or the title
            // bar, so the settings are saved either way.
            this.viewModel.Save();
        }

        private void SampleTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }

        private void SampleButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.SampleButton.IsChecked == true)
            {
                // Read-only while playing, so the offsets reported by the speaker keep matching
                // the text on screen.
                this.SampleTextBox.IsReadOnly = true;
                this.speaker.Speak(this.viewModel.SampleText);
            }
            else
            {
                // Unchecking stops the run; SpeakComplete then resets the controls, since it also
                // fires on cancel.
                this.speaker.Stop();
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void EnglishSpeakerPreferenceButton_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new EnglishReadingPreferenceDialog();
            // Owner keeps the child above this window; ShowDialog blocks until the child closes.
            dialog.Owner = this;
            dialog.ShowDialog();
        }

        private void EditDicButton_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new DictionaryDialog();
            dialog.Owner = this;
            dialog.ShowDialog();
        }

        void speaker_SpeakComplete(object sender, EventArgs e)
        {
            this.SampleTextBox.Focus();
            this.SampleTextBox.Select(0, 0);
            this.SampleTextBox.CaretIndex = 0;
            this.SampleTextBox.IsReadOnly = false;
            // Setting IsChecked from code does not raise Click, so this does not call Stop again.
            this.SampleButton.IsChecked = false;
        }


        void speaker_SpeakLine(object sender, ProgressChangedEventArgs e)
        {
            var text = e.UserState as string;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            this.SampleTextBox.Focus();
            this.SampleTextBox.CaretIndex = e.ProgressPercentage;
            // ProgressPercentage carries the sentence's character offset, so the selection covers
            // exactly the sentence being read.
            this.SampleTextBox.Select(e.ProgressPercentage, text.Length);
        }
    }
}
