/*
 * Voice settings for one speaker: TTS engine name, volume and rate.
 */
namespace East.WordTalker.Preferences
{
	public interface ISpeakerPreference
	{
		string TtsName { get; }
		int Volume { get; }
		int Rate { get; }
	}
}
