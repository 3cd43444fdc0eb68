/*
 * Dialog for the English reading settings that lets the user play a sample text with them. It
 * binds to the English part of a new ReadingPreferenceViewModel and hands that view model to a
 * BackgroundSpeaker. The speaker's events move the text box selection to each sentence as it is
 * read and unlock the box at the end. Closing stops playback and saves the English settings.
 */
using System;
using System.Windows;
using East.WordTalker.Preferences;
using System.ComponentModel;

namespace East.WordTalker.Preferences
{
    /// <summary>
    /// EnglishReadingPreferenceDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class EnglishReadingPreferenceDialog : Window
    {
        BackgroundSpeaker speaker;
        ReadingPreferenceViewModel viewModel = new ReadingPreferenceViewModel();
        public EnglishReadingPreferenceDialog()
        {
            InitializeComponent();
            this.viewModel.UseEnglishTts = true;
            this.DataContext = this.viewModel.English;
            this.speaker = new BackgroundSpeaker();
            this.speaker.Preference = viewModel;
            this.speaker.SpeakLine += speaker_SpeakLine;
            this.speaker.SpeakComplete += speaker_SpeakComplete;
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Playback is stopped and the speaker disposed before saving, so no worker keeps
            // running once the window is gone.
            this.speaker.Stop();
            this.speaker.Dispose();
            // Only the English part of the view model is written back here.
            this.viewModel.English.Save();
        }

        private void SampleTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Marks the routed event handled so it does not travel further up the element tree.
            e.Handled = true;
        }

        private void SampleButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.SampleButton.IsChecked == true)
            {
                // Read-only while playing, so the offsets reported by the speaker keep matching
                // the text on screen.
                this.SampleTextBox.IsReadOnly = true;
                this.speaker.Speak(this.viewModel.English.SampleText);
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

        void speaker_SpeakComplete(object sender, EventArgs e)
        {
            this.SampleTextBox.Focus();
            this.SampleTextBox.Select(0, 0);
            this.SampleTextBox.CaretIndex = 0;
            this.SampleTextBox.IsReadOnly = false;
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
            // ProgressPercentage carries the sentence's character offset, so the selection covers
            // exactly the sentence being read.
            this.SampleTextBox.CaretIndex = e.ProgressPercentage;
            this.SampleTextBox.Select(e.ProgressPercentage, text.Length);
        }
    }
}
