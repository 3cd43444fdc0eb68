/*
 * Read-only reading settings. The main set links to an English subset, and each set exposes its
 * own active speaker, so English text can use its own voice settings.
 */
namespace East.WordTalker.Preferences
{
	public interface IEnglishReadingPreference 
	{
		int WordReadingPause { get; }
		bool ReadBrackets { get; }

		ISpeakerPreference ActiveSpeaker { get; }
	}
	public interface IReadingPreference 
	{
		int ReadingPause { get; }
		bool UseMorphAnal { get; }
		bool ReadSpace { get; }
		bool ReadBrackets { get; }
		bool ReadPhoneticGuide { get; }
		bool ReadAlphabetical { get; }
		bool UseEnglishTts { get; }
		ISpeakerPreference ActiveSpeaker { get; }
		IEnglishReadingPreference English { get; }
	}
}
