/*
 * Wraps one SpeakerPreference for editing: the voice name, volume and rate are copied out, volume
 * and rate as clamped RangeViewModels. Save writes them back into the same preference object
 * passed to the constructor. The explicit interface members expose the current range values as
 * plain ints.
 */
using East.WordTalker.Common;
using East.WordTalker.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace East.WordTalker.Preferences
{
    public class SpeakerPreferenceViewModel : ISpeakerPreference
    {
        public SpeakerPreferenceViewModel(SpeakerPreference preference, List<string> ttsNames)
        {
            this.preference = preference;
            TtsNameItems = ttsNames;
            TtsName = preference.TtsName;
            Volume = new RangeViewModel(SpeakerPreference.VolumeMin, SpeakerPreference.VolumeMax, preference.Volume, SpeakerPreference.VolumeDelta);
            Rate = new RangeViewModel(SpeakerPreference.RateMin, SpeakerPreference.RateMax, preference.Rate, SpeakerPreference.RateDelta);
            // A missing or unknown voice name falls back to the first available name; an empty
            // name list makes First throw InvalidOperationException.
            if (string.IsNullOrEmpty(TtsName) || !TtsNameItems.Contains(TtsName))
            {
                TtsName = TtsNameItems.First();
            }
        }

        public string Name { get; set; }

        public List<string> TtsNameItems { get; set; }
        public string TtsName { get; set; }
        public RangeViewModel Volume { get; set; }
        public RangeViewModel Rate { get; set; }

        int ISpeakerPreference.Volume { get { return Volume.Value; } }
        int ISpeakerPreference.Rate { get { return Rate.Value; } }
        public void Save()
        {
            preference.TtsName = TtsName;
            preference.Volume = Volume.Value;
            preference.Rate = Rate.Value;
        }

        private SpeakerPreference preference;
    }
}
