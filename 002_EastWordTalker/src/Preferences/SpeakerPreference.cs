/*
 * One voice's settings: volume and speaking rate, read and written through a provider, plus a
 * voice name. Volume runs from 0 to 100 and rate from -10 to 10, and the setters throw outside
 * those bounds. The Up and Down methods step by the delta constants, clamp at the bounds and
 * return the value read back after the change.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using System.Speech.Synthesis;

namespace East.WordTalker.Preferences
{
    public class SpeakerPreference : ISpeakerPreference
    {
        public const int RateMax = 10;
        public const int RateMin = -10;
        public const int RateDelta = 1;
        public const int VolumeMax = 100;
        public const int VolumeMin = 0;
        public const int VolumeDelta = 10;

        protected readonly IPreferenceValueProvider provider;

        public SpeakerPreference(IPreferenceValueProvider provider)
        {
            this.provider = provider;
        }

        public string TtsName
        {
            get
            {
                return this.provider.GetValue<string>(string.Empty, string.Empty);
            }
            set
            {
                this.provider.SetValue<string>(string.Empty, value);
            }
        }

        public int Volume
        {
            get
            {
                // Full volume while nothing is stored.
                return this.provider.GetValue("Volume", VolumeMax);
            }
            set
            {
                // Bounds are inclusive, so 0 and 100 are both accepted.
                if (value < VolumeMin || value > VolumeMax)
                {
                    throw new ArgumentOutOfRangeException();
                }
                this.provider.SetValue("Volume", value);
            }
        }

        public int Rate
        {
            get
            {
                return this.provider.GetValue("Rate", 0);
            }
            set
            {
                if (value < RateMin || value > RateMax)
                {
                    throw new ArgumentOutOfRangeException();
                }
                this.provider.SetValue("Rate", value);
            }
        }

        public int VolumeUp()
        {
            if (this.Volume < VolumeMax)
            {
                // Clamped so a step never goes past the limit; for example 95 becomes 100, not
                // 105.
                this.Volume = Math.Min(this.Volume + VolumeDelta, VolumeMax);
            }
            // Read back from the provider, so the caller sees the stored value.
            return this.Volume;
        }

        public int VolumeDown()
        {
            if (this.Volume > VolumeMin)
            {
                this.Volume = Math.Max(this.Volume - VolumeDelta, VolumeMin);
            }
            return this.Volume;
        }

        public int RateUp()
        {
            if (this.Rate < RateMax)
            {
                // At 10 nothing is written and 10 is returned.
                this.Rate = Math.Min(this.Rate + RateDelta, RateMax);
            }
            return this.Rate;
        }

        public int RateDown()
        {
            if (this.Rate > RateMin)
            {
                // At -10 nothing is written and -10 is returned.
                this.Rate = Math.Max(this.Rate - RateDelta, RateMin);
            }
            return this.Rate;
        }
    }
}
