/*
 * Reading settings, each read and written through a value provider on every property access, with
 * a default returned for values never stored. The constructor derives three child providers named
 * Speaker1, Speaker2 and English, so each voice and the English settings keep their values apart
 * from the main ones. The pause is kept in milliseconds and also offered in seconds. The chosen
 * voice is a one-based number that ActiveSpeaker turns into one of the two voice objects, and the
 * explicit interface members return the same objects under the interface types.
 */
using Microsoft.Win32;
using System;

namespace East.WordTalker.Preferences
{
    /// <summary>
    /// 読み上げ設定を扱うクラスです。
    /// </summary>
    public class ReadingPreference : IReadingPreference
    {
        IPreferenceValueProvider provider;

        /// <summary>
        /// Bounds in seconds that the ReadingPauseSec setter enforces.
        /// </summary>
        public const double PauseMax = 5;
        public const double PauseMin = 0;
        public const double PauseDelta = 0.1;

        /// <summary>
        /// 指定した<see cref="IPreferenceValueProvider"/>を用いて<see cref="ReadingPreference" />の
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="provider">設定値を読み書きするプロバイダ。</param>
        public ReadingPreference(IPreferenceValueProvider provider)
        {
            this.provider = provider;
            // With a registry provider these become child keys, for example
            // Software\East\WordTalker\Speaker1 for the CurrentUser instance.
            this.Speaker1 = new SpeakerPreference(provider.GetProvider("Speaker1"));
            this.Speaker2 = new SpeakerPreference(provider.GetProvider("Speaker2"));
            this.English = new EnglishReadingPreference(provider.GetProvider("English"));
        }

        /// <summary>
        /// 次の行を読むまでの時間（ミリ秒）。
        /// </summary>
        public int ReadingPause
        {
            get
            {
                // Milliseconds; 0 while nothing is stored.
                return this.provider.GetValue<int>("ReadingPause", 0);
            }
            set
            {
                this.provider.SetValue<int>("ReadingPause", value);
            }
        }

        /// <summary>
        /// 次の行を読むまでの時間（秒）。
        /// </summary>
        public double ReadingPauseSec
        {
            get
            {
                // Rounded to one decimal; for example 1234 ms gives 1.2.
                return Math.Round(this.ReadingPause / 1000.0, 1);
            }
            set
            {
                // Checked in seconds before the conversion, so 0 to 5 seconds maps to 0 to 5000
                // ms.
                if (value < PauseMin || value > PauseMax)
                {
                    throw new ArgumentOutOfRangeException();
                }
                // Truncates to whole milliseconds; for example 2.5 gives 2500.
                this.ReadingPause = (int)(value * 1000);
            }
        }

        /// <summary>
        /// 形態素解析を行う場合はTrue。
        /// </summary>
        public bool UseMorphAnal
        {
            get
            {
                return this.provider.GetValue<bool>("UseMorphAnal", false);
            }
            set
            {
                this.provider.SetValue<bool>("UseMorphAnal", value);
            }
        }

        /// <summary>
        /// スペースを読む場合はTrue。
        /// </summary>
        public bool ReadSpace
        {
            get
            {
                return this.provider.GetValue<bool>("ReadSpace", false);
            }
            set
            {
                this.provider.SetValue<bool>("ReadSpace", value);
            }
        }

        /// <summary>
        /// かっこ内を読む場合はTrue。
        /// </summary>
        public bool ReadBrackets
        {
            get
            {
                return this.provider.GetValue<bool>("ReadBrackets", false);
            }
            set
            {
                this.provider.SetValue<bool>("ReadBrackets", value);
            }
        }
        /// <summary>
        /// 振り仮名を読む場合はTrue。
        /// </summary>
        public bool ReadPhoneticGuide
        {
            get
            {
                return this.provider.GetValue<bool>("ReadPhoneticGuide", true);
            }
            set
            {
                this.provider.SetValue<bool>("ReadPhoneticGuide", value);
            }
        }
        /// <summary>
        /// アルファベット順で読む場合はTrue。
        /// </summary>
        public bool ReadAlphabetical
        {
            get
            {
                return this.provider.GetValue<bool>("ReadAlphabetical", false);
            }
            set
            {
                this.provider.SetValue<bool>("ReadAlphabetical", value);
            }
        }

        /// <summary>
        /// 英語文書読み上げ時に英語音声を用いる場合はTrue。
        /// </summary>
        public bool UseEnglishTts
        {
            get
            {
                return this.provider.GetValue<bool>("UseEnglishTts", false);
            }
            set
            {
                this.provider.SetValue<bool>("UseEnglishTts", value);
            }
        }

        /// <summary>
        /// 読み上げに使用する音声。
        /// </summary>
        public int Speaker
        {
            get
            {
                // One-based; the first voice is used while nothing is stored.
                return this.provider.GetValue<int>("Speaker", 1);
            }
            set
            {
                // Only 1 and 2 are accepted, one for each voice object.
                if (value < 1 || value > 2)
                {
                    throw new ArgumentOutOfRangeException();
                }
                this.provider.SetValue<int>("Speaker", value);
            }
        }

        public SpeakerPreference ActiveSpeaker
        {
            get
            {
                // Any stored value other than 1 selects the second voice.
                if (this.Speaker == 1)
                {
                    return this.Speaker1;
                }
                else
                {
                    return this.Speaker2;
                }
            }
        }

        public SpeakerPreference Speaker1
        {
            get;
            private set;
        }
        public SpeakerPreference Speaker2
        {
            get;
            private set;
        }
        public EnglishReadingPreference English
        {
            get;
            private set;
        }

        /// <summary>
        /// Explicit implementation, so interface callers get the same voice object typed as
        /// ISpeakerPreference.
        /// </summary>
        ISpeakerPreference IReadingPreference.ActiveSpeaker
        {
            get
            {
                return this.ActiveSpeaker;
            }
        }

        IEnglishReadingPreference IReadingPreference.English
        {
            get
            {
                return this.English;
            }
        }
    }
}
