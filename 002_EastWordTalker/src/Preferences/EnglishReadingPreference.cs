/*
 * Exposes the English reading settings stored through a value provider. The word pause is stored
 * as whole milliseconds but edited as seconds from 0 to 1. The provider also holds a
 * bracket-reading flag and a choice of speaker 1 or 2. Each speaker has its own settings, read
 * from a sub-provider named after it.
 */
using System;

namespace East.WordTalker.Preferences
{
  public class EnglishReadingPreference : IEnglishReadingPreference
  {
    /// <summary>
    /// Limits in seconds for the WordReadingPauseSec setter.
    /// </summary>
    public const double PauseMax = 1.0;
    public const double PauseMin = 0.0;
    public const double PauseDelta = 0.1;

    public EnglishReadingPreference(IPreferenceValueProvider provider)
    {
      this.provider = provider;
      Speaker1 = new SpeakerPreference(provider.GetProvider("Speaker1"));
      Speaker2 = new SpeakerPreference(provider.GetProvider("Speaker2"));
    }

    public int WordReadingPause
    {
      get { return provider.GetValue<int>("WordReadingPause", 0); }
      set { provider.SetValue<int>("WordReadingPause", value); }
    }

    public double WordReadingPauseSec
    {
      // Converts milliseconds to seconds rounded to one decimal place: 340 becomes 0.34, which
      // rounds to 0.3.
      get { return Math.Round((double)WordReadingPause / 1000, 1); }
      set
      {
        if (value < PauseMin || value > PauseMax)
        {
          throw new ArgumentOutOfRangeException();
        }
        // Values outside 0.0–1.0 throw before anything is stored; inside the range, the cast
        // truncates, so 0.5 is stored as 500.
        WordReadingPause = (int)(value * 1000);
      }
    }

    public bool ReadBrackets
    {
      get { return provider.GetValue<bool>("ReadBrackets", false); }
      set { provider.SetValue<bool>("ReadBrackets", value); }
    }

    public int Speaker
    {
      // When nothing is stored, speaker 1 is used.
      get { return provider.GetValue<int>("Speaker", 1); }
      set
      {
        if (value < 1 || value > 2)
        {
          throw new ArgumentOutOfRangeException();
        }
        provider.SetValue<int>("Speaker", value);
      }
    }

    public SpeakerPreference ActiveSpeaker
    {
      get 
      {
        // Any value other than 1 selects Speaker2; the setter only ever stores 1 or 2.
        return Speaker == 1 ? Speaker1 : Speaker2;
      }
    }

    public SpeakerPreference Speaker1 { get; private set; }
    public SpeakerPreference Speaker2 { get; private set; }

    /// <summary>
    /// The interface view returns the same object as the public ActiveSpeaker.
    /// </summary>
    ISpeakerPreference IEnglishReadingPreference.ActiveSpeaker
    {
      get
      {
        return ActiveSpeaker;
      }
    }

    IPreferenceValueProvider provider;
  }
}
