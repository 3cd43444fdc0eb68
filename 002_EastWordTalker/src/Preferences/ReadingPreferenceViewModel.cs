/*
 * Holds an editable copy of the reading preferences. The constructor reads
 * AddInPreference.CurrentUser into plain properties, wraps the pause in a seconds-based
 * DoubleRangeViewModel and wraps each of the two voices in a SpeakerPreferenceViewModel, and Save
 * writes the values back. Because it implements IReadingPreference, code that takes that interface
 * can use the unsaved values, with ActiveSpeaker picking a voice from the zero-based Speaker
 * index.
 */
using System.Linq;
using East.WordTalker.Common;

namespace East.WordTalker.Preferences
{
    internal class ReadingPreferenceViewModel : IReadingPreference
    {
        public ReadingPreferenceViewModel()
        {
            // A stored pause outside PauseMin to PauseMax makes DoubleRangeViewModel throw, so
            // construction fails rather than clamping.
            ReadingPauseSec = new DoubleRangeViewModel(ReadingPreference.PauseMin, ReadingPreference.PauseMax, AddInPreference.CurrentUser.ReadingPauseSec, ReadingPreference.PauseDelta);
            UseMorphAnal = AddInPreference.CurrentUser.UseMorphAnal;
            ReadSpace = AddInPreference.CurrentUser.ReadSpace;
            ReadBrackets = AddInPreference.CurrentUser.ReadBrackets;

            ReadPhoneticGuide = AddInPreference.CurrentUser.ReadPhoneticGuide;
            ReadAlphabetical = AddInPreference.CurrentUser.ReadAlphabetical;
            UseEnglishTts = AddInPreference.CurrentUser.UseEnglishTts;
            SampleText = Properties.Resources.SampleText;
            // The stored speaker number is one-based while Speaker is a zero-based index: stored 2
            // becomes 1 here, and Save adds the 1 back.
            Speaker = AddInPreference.CurrentUser.Speaker - 1;
            Speaker1 = new SpeakerPreferenceViewModel(AddInPreference.CurrentUser.Speaker1, Core.TtsVoice.JapaneseTts.Select(e => e.Name).ToList())
            { Name = "音声1" };
            Speaker2 = new SpeakerPreferenceViewModel(AddInPreference.CurrentUser.Speaker2, Core.TtsVoice.JapaneseTts.Select(e => e.Name).ToList())
            { Name = "音声2" };
            English = new EnglishReadingPreferenceViewModel();
        }

        /// <summary>
        /// Seconds become milliseconds by truncation: 1.25 s gives 1250, and 0.0004 s gives 0.
        /// </summary>
        public int ReadingPause { get { return (int)(ReadingPauseSec.Value * 1000); } }

        public DoubleRangeViewModel ReadingPauseSec { get; set; }
        public bool UseMorphAnal { get; set; }
        public bool ReadSpace { get; set; }
        public bool ReadBrackets { get; set; }
        public bool ReadPhoneticGuide { get; set; }
        public bool ReadAlphabetical { get; set; }
        public bool UseEnglishTts { get; set; }
        public string SampleText { get; set; }
        public ISpeakerPreference ActiveSpeaker
        {
            get
            {
                // Any index other than 0 selects Speaker2.
                return Speaker == 0 ? Speaker1 : Speaker2;
            }
        }
        public EnglishReadingPreferenceViewModel English { get; set; }
        IEnglishReadingPreference IReadingPreference.English { get { return English; } }

        /// <summary>
        /// 発声(対象)者 1：対象者
        /// </summary>
        public int Speaker { get; set; }
        public SpeakerPreferenceViewModel Speaker1 { get; set; }
        public SpeakerPreferenceViewModel Speaker2 { get; set; }

        /// <summary>
        /// 発声者リスト
        /// </summary>
        public SpeakerPreferenceViewModel[] Speakers
        {
            // Each read builds a new array, but its elements are the same two view model
            // instances.
            get { return new SpeakerPreferenceViewModel[] { Speaker1, Speaker2 }; }
        }

        public void Save()
        {
            // The pause is saved in milliseconds through ReadingPause, not as the seconds value
            // read in the constructor.
            AddInPreference.CurrentUser.ReadingPause = ReadingPause;
            AddInPreference.CurrentUser.UseMorphAnal = UseMorphAnal;
            AddInPreference.CurrentUser.ReadSpace = ReadSpace;
            AddInPreference.CurrentUser.ReadBrackets = ReadBrackets;

            AddInPreference.CurrentUser.ReadPhoneticGuide = ReadPhoneticGuide;
            AddInPreference.CurrentUser.ReadAlphabetical = ReadAlphabetical;
            AddInPreference.CurrentUser.UseEnglishTts = UseEnglishTts;
            AddInPreference.CurrentUser.Speaker = Speaker + 1;
            Speaker1.Save();
            Speaker2.Save();
        }
    }
}
