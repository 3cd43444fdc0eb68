// Stand-in for the speech engine's SAPI automation library (SpeechLib; only the members the add-in
// calls). This machine has no SAPI-only voices, so GetVoices is empty; Speak uses the same engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Speech.Synthesis;
using System.Threading;
using System.Threading.Tasks;

namespace SpeechLib
{
	public delegate void _ISpeechVoiceEvents_StartStreamEventHandler(int StreamNumber, object StreamPosition);
	public delegate void _ISpeechVoiceEvents_WordEventHandler(int StreamNumber, object StreamPosition, int CharacterPosition, int Length);
	public delegate void _ISpeechVoiceEvents_EndStreamEventHandler(int StreamNumber, object StreamPosition);

	[Flags]
	public enum SpeechVoiceSpeakFlags
	{
		SVSFlagsAsync = 1,
		SVSFPurgeBeforeSpeak = 2,
		SVSFIsXML = 8,
		SVSFParseSsml = 256,
	}

	public interface ISpeechDataKey
	{
		string EnumValues(int Index);
		string GetStringValue(string ValueName);
	}

	public interface ISpeechObjectTokens : IEnumerable { }

	public class SpObjectToken
	{
		internal Dictionary<string, string> Attributes { get; } = new Dictionary<string, string>();
		public string Id { get; internal set; }
		public ISpeechDataKey DataKey { get; internal set; }
		public string GetAttribute(string AttributeName) => this.Attributes.TryGetValue(AttributeName, out string value) ? value : "";
	}

	public class SpVoice
	{
		class Tokens : List<SpObjectToken>, ISpeechObjectTokens { }

		Task last = Task.FromResult(0);
		int stream, skipped;

		public SpObjectToken Voice { get; set; }
		public int Rate { get; set; }
		public int Volume { get; set; } = 100;

		public event _ISpeechVoiceEvents_StartStreamEventHandler StartStream;
		public event _ISpeechVoiceEvents_WordEventHandler Word;
		public event _ISpeechVoiceEvents_EndStreamEventHandler EndStream;

		public ISpeechObjectTokens GetVoices(string RequiredAttributes = "", string OptionalAttributes = "") => new Tokens();

		/// <summary>
		/// Speaks SSML text asynchronously; returns the stream number.
		/// </summary>
		public int Speak(string Text, SpeechVoiceSpeakFlags Flags)
		{
			if (Flags.HasFlag(SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak))
			{
				Interlocked.Increment(ref this.skipped);
			}
			int number = Interlocked.Increment(ref this.stream), gen = this.skipped, rate = this.Rate, volume = this.Volume;
			string name = this.Voice?.GetAttribute("Name");
			Action run = () =>
			{
				StartStream?.Invoke(number, 0);
				Engine.Run(Text, name, volume, rate, () => gen != this.skipped, (position, length) => Word?.Invoke(number, position, position, length));
				EndStream?.Invoke(number, 0);
			};
			lock (this)
			{
				this.last = this.last.ContinueWith(_ => run(), TaskScheduler.Default);
			}
			return number;
		}

		/// <summary>
		/// Skips the rest of what is being spoken and queued (the add-in skips int.MaxValue sentences).
		/// </summary>
		public int Skip(string Type, int NumItems)
		{
			Interlocked.Increment(ref this.skipped);
			return NumItems;
		}
	}

	public class SpVoiceClass : SpVoice { }
}
