/*
 * Builds and tears down a Speaker. The constructor sends a System.Speech synthesizer to the
 * default audio device and hooks its events, and also hooks a SAPI SpVoice, leaving spVoice null
 * if COM creation fails. Dispose cancels, waits on speakEndEvent, and only then disposes.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

using System.Speech.Synthesis;
using SpeechLib;

namespace East.WordTalker.Core
{
	public partial class Speaker
	{
		/// <summary>
		/// 音声合成を準備して本クラスのインスタンスを初期化します。
		/// </summary>
		public Speaker()
		{
			this.synthesizer = new SpeechSynthesizer();
			this.synthesizer.SetOutputToDefaultAudioDevice();
			this.synthesizer.SpeakStarted += synthesizer_SpeakStarted;
			this.synthesizer.SpeakProgress += synthesizer_SpeakProgress;
			this.synthesizer.SpeakCompleted += synthesizer_SpeakCompleted;
			try
			{
				this.spVoice = new SpVoiceClass();
				this.spVoice.StartStream += spVoice_StartStream;
				this.spVoice.Word += spVoice_Word;
				this.spVoice.EndStream += spVoice_EndStream;
			}
			catch (COMException)
			{
				this.spVoice = null;
			}
			// The event starts signaled, so Dispose does not block when nothing was ever spoken.
			this.speakEndEvent = new ManualResetEvent(true);
		}

		/// <summary>
		/// 読み上げを中断し、その終了を待ってリソースを解放します。
		/// </summary>
		public void Dispose()
		{
			this.Cancel();
			this.speakEndEvent.WaitOne();
			this.synthesizer.Dispose();
			this.speakEndEvent.Dispose();
		}
	}
}
