// Stand-in for the speech engine's System.Speech.Synthesis API (only the members the add-in calls).
// Two voices are installed (ja-JP and en-US); prompts are spoken one after another on a worker thread.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace System.Speech.Synthesis
{
	public sealed class SpeechSynthesizer : IDisposable
	{
		static readonly InstalledVoice[] voices = { new InstalledVoice("Japanese Voice", "ja-JP"), new InstalledVoice("English Voice", "en-US") };
		VoiceInfo voice = voices[0].VoiceInfo;
		Task last = Task.FromResult(0);
		int generation;

		/// <summary>
		/// This stub accepts any int, while System.Speech throws ArgumentOutOfRangeException for a
		/// rate outside -10 to 10 and for a volume outside 0 to 100.
		/// </summary>
		public int Rate { get; set; }
		public int Volume { get; set; } = 100;

		public event EventHandler<SpeakStartedEventArgs> SpeakStarted;
		public event EventHandler<SpeakProgressEventArgs> SpeakProgress;
		public event EventHandler<SpeakCompletedEventArgs> SpeakCompleted;

		public ReadOnlyCollection<InstalledVoice> GetInstalledVoices() => Array.AsReadOnly(voices);

		public void SelectVoice(string name) =>
			this.voice = voices.Select(v => v.VoiceInfo).FirstOrDefault(v => v.Name == name) ?? throw new ArgumentException("No voice named " + name, nameof(name));

		/// <summary>
		/// This does nothing here, whereas System.Speech sends its output to the default audio
		/// device.
		/// </summary>
		public void SetOutputToDefaultAudioDevice() { }

		public Prompt SpeakAsync(PromptBuilder promptBuilder) => SpeakAsync(new Prompt(promptBuilder));

		/// <summary>
		/// Queues the prompt; SpeakAsyncCancelAll ends it (and every prompt queued before the call) as cancelled.
		/// </summary>
		public Prompt SpeakAsync(Prompt prompt)
		{
			int gen = this.generation, rate = this.Rate, volume = this.Volume;
			string name = this.voice.Name;
			lock (this)
			{
				this.last = this.last.ContinueWith(_ =>
				{
					bool done = false;
					Exception error = null;
					try
					{
						SpeakStarted?.Invoke(this, new SpeakStartedEventArgs());
						done = Engine.Run(prompt.Xml, name, volume, rate, () => gen != this.generation,
							(position, count) => SpeakProgress?.Invoke(this, new SpeakProgressEventArgs { CharacterPosition = position, CharacterCount = count }));
					}
					catch (Exception e)
					{
						error = e;
					}
					SpeakCompleted?.Invoke(this, new SpeakCompletedEventArgs(error, !done && error == null));
				}, TaskScheduler.Default);
			}
			return prompt;
		}

		public void SpeakAsyncCancelAll() => Interlocked.Increment(ref this.generation);

		public void Dispose() => SpeakAsyncCancelAll();
	}

	public class PromptBuilder
	{
		readonly StringBuilder markup = new StringBuilder();

		public void AppendSsmlMarkup(string ssmlMarkup) => this.markup.Append(ssmlMarkup);

		public string ToXml() => $"<speak version=\"1.0\" xmlns=\"http://www.w3.org/2001/10/synthesis\">{this.markup}</speak>";
	}

	public class Prompt
	{
		public Prompt(PromptBuilder promptBuilder)
		{
			this.Xml = promptBuilder.ToXml();
		}

		internal string Xml { get; }
	}

	public class VoiceInfo
	{
		internal VoiceInfo(string name, string culture)
		{
			this.Name = name;
			this.Culture = CultureInfo.GetCultureInfo(culture);
		}

		public string Name { get; }
		public CultureInfo Culture { get; }
	}

	public class InstalledVoice
	{
		internal InstalledVoice(string name, string culture)
		{
			this.VoiceInfo = new VoiceInfo(name, culture);
		}

		public VoiceInfo VoiceInfo { get; }
		public bool Enabled { get; } = true;
	}

	public class SpeakStartedEventArgs : EventArgs { }

	public class SpeakProgressEventArgs : EventArgs
	{
		public int CharacterPosition { get; internal set; }
		public int CharacterCount { get; internal set; }
	}

	public class SpeakCompletedEventArgs : AsyncCompletedEventArgs
	{
		internal SpeakCompletedEventArgs(Exception error, bool cancelled) : base(error, cancelled, null) { }
	}
}
