/*
 * Speaks one SpeakInfo at a time, either through System.Speech or through SAPI SpVoice, depending
 * on the type of the voice's VoiceData. Speak resets a ManualResetEvent, starts speech
 * asynchronously and blocks until an end handler sets the event. It throws
 * OperationCanceledException if Cancel was called meanwhile. The start, word and end handlers of
 * both engines funnel into OnSpeakStart, OnSpeakWord and OnSpeakEnd. OnSpeakWord turns SSML word
 * positions back into SpeakInfo text positions using the Index map. The speakInfo field holds the
 * most recent utterance for all handlers.
 */
using System;
using System.Linq;
using System.Threading;

using System.Speech.Synthesis;
using SpeechLib;

namespace East.WordTalker.Core
{
	/// <summary>
	/// 読み上げ文章
	/// </summary>
	public partial class Speaker : IDisposable
	{

		/// <summary>
		/// 音声操作の主たるインスタンスです。
		/// </summary>
		private SpeechSynthesizer synthesizer;

		/// <summary>
		/// 日本語対応の都合上、使用する可能性がある音声操作インスタンスです。
		/// </summary>
		private SpVoice spVoice;

		/// <summary>
		/// 読み上げが完了したことを待機するためのハンドルです。
		/// </summary>
		private ManualResetEvent speakEndEvent;

		/// <summary>
		/// SpVoice は Pause の機能が存在しないので Stop を代用し、
		/// その時の通知イベントを正しく伝えるために制御する値です。
		/// </summary>
		private bool cancelled;

		public event EventHandler<SpeakStartEventArgs> SpeakStart;
		public event EventHandler<SpeakWordEventArgs> SpeakWord;
		public event EventHandler<SpeakEndEventArgs> SpeakEnd;

		/// <summary>
		/// 現在の状態が何も読んでない状態か取得します。
		/// </summary>
		public bool IsIdle => speakEndEvent.WaitOne(0);

		/// <summary>
		/// 現在の処理を中断させます
		/// </summary>
		public void Cancel()
		{
			// The flag is set before stopping, so the end handlers report cancellation and Speak
			// throws once it wakes.
			this.cancelled = true;
			this.synthesizer.SpeakAsyncCancelAll();
			if (this.spVoice != null)
			{
				// Skipping int.MaxValue sentences passes over all remaining text in place of a
				// stop.
				this.spVoice.Skip("SENTENCE", int.MaxValue);
			}
		}

		private SpeakInfo speakInfo;
		/// <summary>
		/// SSML文字列を指定して読み上げを開始します。
		/// </summary>
		/// <param name="info"></param>
		public void Speak(SpeakInfo info)
		{
			// The event is reset first, so the WaitOne below waits for this utterance and not for
			// the end of an earlier one.
			this.speakEndEvent.Reset();
			this.cancelled = false;
			this.speakInfo = info;

			// BuildSsml fills in Prompt, TtsText, Index and SsmlStartOffset, which both the
			// engines and OnSpeakWord read.
			info.BuildSsml();
				

			TtsVoice tts = info.Voice;
			if (tts.VoiceData is VoiceInfo)
			{
				this.synthesizer.SelectVoice(tts.Name);
				this.synthesizer.Rate = info.Rate;
				this.synthesizer.Volume = info.Volume;
				this.synthesizer.SpeakAsync(info.Prompt);
			}
			else if (tts.VoiceData is SpObjectToken)
			{
				this.spVoice.Voice = tts.VoiceData as SpObjectToken;
				this.spVoice.Rate = info.Rate;
				this.spVoice.Volume = info.Volume;
				// SVSFPurgeBeforeSpeak discards queued speech, and SVSFIsXML with SVSFParseSsml
				// makes SpVoice read the prompt XML as SSML.
				this.spVoice.Speak(info.Prompt.ToXml(), SpeechVoiceSpeakFlags.SVSFlagsAsync | SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak | SpeechVoiceSpeakFlags.SVSFIsXML | SpeechVoiceSpeakFlags.SVSFParseSsml);
			}

			// The caller's thread blocks here until OnSpeakEnd sets the event.
			this.speakEndEvent.WaitOne();

			// キャンセルされた。
			if (this.cancelled)
			{
				throw new OperationCanceledException();
			}
		}

		private void synthesizer_SpeakStarted(object sender, SpeakStartedEventArgs e)
		{
			OnSpeakStart(new SpeakStartEventArgs { Info = speakInfo, OriginalEventArgs = e });
		}

		private void synthesizer_SpeakProgress(object sender, SpeakProgressEventArgs e)
		{
			OnSpeakWord(new SpeakWordEventArgs()
			{
				Info = speakInfo,
				Position = e.CharacterPosition,
				Length = e.CharacterCount,
				OriginalEventArgs = e
			});
		}

		private void synthesizer_SpeakCompleted(object sender, SpeakCompletedEventArgs e)
		{
			OnSpeakEnd(new SpeakEndEventArgs
			{
				Info = speakInfo,
				Cancelled = e.Cancelled,
				OriginalEventArgs = e
			});
		}

		private void spVoice_StartStream(int StreamNumber, object StreamPosition)
		{
			OnSpeakStart(new SpeakStartEventArgs
			{
				Info = speakInfo,
				StreamNumber = StreamNumber,
				StreamPosition = StreamPosition
			});
		}

		private void spVoice_Word(int StreamNumber, object StreamPosition, int CharacterPosition, int Length)
		{
			OnSpeakWord(new SpeakWordEventArgs
			{
				Info = speakInfo,
				Position = CharacterPosition,
				Length = Length,
				StreamNumber = StreamNumber,
				StreamPosition = StreamPosition
			});
		}

		private void spVoice_EndStream(int StreamNumber, object StreamPosition)
		{
			OnSpeakEnd(new SpeakEndEventArgs
			{
				Info = speakInfo,
				Cancelled = this.cancelled,
				StreamNumber = StreamNumber,
				StreamPosition = StreamPosition
			});
		}

		private void OnSpeakStart(SpeakStartEventArgs e)
		{
			AddInTrace.TraceInformation(new { e.Info.Text });
			AddInTrace.TraceInformation(new { e.Info.TtsText });
			SpeakStart?.Invoke(this, e);
		}

		private void OnSpeakWord(SpeakWordEventArgs e)
		{
			// Position and Length are offsets into the full TtsText, including the markup before
			// the spoken body.
			e.Text = e.Info.TtsText.Substring(e.Position, e.Length);

			// Removing SsmlStartOffset gives an offset into the SSML body, which is the coordinate
			// system of Index.
			int position = e.Position - e.Info.SsmlStartOffset;
			int end = position + e.Length - 1;
			SpeakTextIndex startIndex = e.Info.Index.First(idx => idx.Start <= position && position <= idx.End);
			SpeakTextIndex endIndex = e.Info.Index.First(idx => idx.Start <= end && end <= idx.End);
			e.Start = (startIndex.Markup?.Index ?? position - startIndex.Move);
			// A plain chunk maps back by subtracting Move, while a markup chunk widens the result
			// to the markup's whole text span; for example, a word that falls in a markup with
			// Index 4 and Length 3 reports Start 4 and End 6.
			e.End = endIndex.Markup != null ? endIndex.Markup.Index + endIndex.Markup.Length - 1 : end - endIndex.Move;

			AddInTrace.TraceInformation(new { start = position, e.Length, e.Text, e.Start, e.End });
			SpeakWord?.Invoke(this, e);
		}

		private void OnSpeakEnd(SpeakEndEventArgs e)
		{
			SpeakEnd?.Invoke(this, e);
			// The event is set only after subscribers have run, so Speak returns after the
			// SpeakEnd handlers finish.
			this.speakEndEvent.Set();
		}
	}

	/// <summary>
	/// 読み上げ開始通知情報
	/// </summary>
	public class SpeakStartEventArgs : EventArgs
	{
		/// <summary>
		/// 読み上げに関する情報を取得または設定します。
		/// </summary>
		public SpeakInfo Info { get; set; }

		/// <summary>
		/// StreamNumber and StreamPosition are filled in only by the SpVoice handlers.
		/// </summary>
		public int StreamNumber { get; set; }

		public object StreamPosition { get; set; }

		/// <summary>
		/// OriginalEventArgs is filled in only by the System.Speech handlers.
		/// </summary>
		public EventArgs OriginalEventArgs { get; set; }
	}

	/// <summary>
	/// 読み上げ単語通知情報
	/// </summary>
	public class SpeakWordEventArgs : EventArgs
	{
		/// <summary>
		/// 読み上げに関する情報を取得または設定します。
		/// </summary>
		public SpeakInfo Info { get; set; }

		/// <summary>
		/// 読み上げている箇所の文字位置を取得します。
		/// </summary>
		public int Position { get; set; }

		/// <summary>
		/// 読み上げている文字数を取得します。
		/// </summary>
		public int Length { get; set; }

		/// <summary>
		/// Text is the slice of TtsText being spoken, set by OnSpeakWord.
		/// </summary>
		public string Text { get; set; }

		/// <summary>
		/// 読み上げているテキスト上の開始位置を取得します。
		/// </summary>
		public int Start { get; set; }

		/// <summary>
		/// 読み上げているテキスト上の終了位置を取得します。
		/// </summary>
		public int End { get; set; }

		public int StreamNumber { get; set; }

		public object StreamPosition { get; set; }

		public EventArgs OriginalEventArgs { get; set; }
	}

	/// <summary>
	/// 読み上げ終了通知情報
	/// </summary>
	public class SpeakEndEventArgs : EventArgs
	{
		/// <summary>
		/// 読み上げに関する情報を取得または設定します。
		/// </summary>
		public SpeakInfo Info { get; set; }

		/// <summary>
		/// キャンセルされたか取得します。
		/// </summary>
		public bool Cancelled { get; set; }

		public int StreamNumber { get; set; }

		public object StreamPosition { get; set; }

		public EventArgs OriginalEventArgs { get; set; }
	}

}
