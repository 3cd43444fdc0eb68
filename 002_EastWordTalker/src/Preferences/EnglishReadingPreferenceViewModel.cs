/*
 * Editable copy of the current user's English reading settings, used by the English settings
 * dialog. The constructor copies the stored values into plain properties and two speaker view
 * models. Edits stay in this object until Save writes them back to
 * AddInPreference.CurrentUser.English. The speaker choice is held here as a zero-based index,
 * while the store keeps it one-based.
 */
using East.WordTalker.Core;
using System.Linq;

namespace East.WordTalker.Preferences
{
    internal class EnglishReadingPreferenceViewModel : IEnglishReadingPreference
    {
        public EnglishReadingPreferenceViewModel()
        {
            // Arguments are minimum, maximum, current value and step, with the current value taken
            // from the stored pause in seconds.
            this.WordReadingPauseSec = new DoubleRangeViewModel(EnglishReadingPreference.PauseMin, EnglishReadingPreference.PauseMax, AddInPreference.CurrentUser.English.WordReadingPauseSec, EnglishReadingPreference.PauseDelta);
            this.ReadBrackets = AddInPreference.CurrentUser.English.ReadBrackets;
            this.SampleText = Properties.Resources.EnglishSampleText;
            // A stored 1 or 2 becomes index 0 or 1, the order used by Speakers and ActiveSpeaker.
            this.Speaker = AddInPreference.CurrentUser.English.Speaker - 1;
            this.Speaker1 = new SpeakerPreferenceViewModel(AddInPreference.CurrentUser.English.Speaker1,
                TtsVoice.EnglishTts.Select(e => e.Name).ToList());
            this.Speaker1.Name = "英音声1";
            this.Speaker2 = new SpeakerPreferenceViewModel(AddInPreference.CurrentUser.English.Speaker2,
                TtsVoice.EnglishTts.Select(e => e.Name).ToList());
            this.Speaker2.Name = "英音声2";
        }

        public int WordReadingPause
        {
            get
            {
                // Seconds to milliseconds, truncated; for example 0.5 gives 500.
                return (int)(this.WordReadingPauseSec.Value * 1000);
            }
        }
        public DoubleRangeViewModel WordReadingPauseSec
        {
            get;
            set;
        }
        public bool ReadBrackets { get; set; }
        public string SampleText { get; set; }

        public ISpeakerPreference ActiveSpeaker
        {
            get
            {
                // Index 0 picks the first voice; any other index picks the second.
                if (this.Speaker == 0)
                {
                    return this.Speaker1;
                }
                else
                {
                    return this.Speaker2;
                }
            }
        }

        public int Speaker
        {
            get;
            set;
        }
        public SpeakerPreferenceViewModel Speaker1
        {
            get;
            set;
        }
        public SpeakerPreferenceViewModel Speaker2
        {
            get;
            set;
        }

        public SpeakerPreferenceViewModel[] Speakers
        {
            get
            {
                // Builds a new array on each read, in the index order that Speaker uses.
                return new SpeakerPreferenceViewModel[] { this.Speaker1, this.Speaker2 };
            }
        }

        public void Save()
        {
            // Sample text is not written back here; the pause, bracket flag, speaker choice and
            // both voices are.
            AddInPreference.CurrentUser.English.WordReadingPause = this.WordReadingPause;
            AddInPreference.CurrentUser.English.ReadBrackets = this.ReadBrackets;
            // Index 0 or 1 goes back to the store as 1 or 2.
            AddInPreference.CurrentUser.English.Speaker = this.Speaker + 1;
            this.Speaker1.Save();
            this.Speaker2.Save();
        }
    }
}
