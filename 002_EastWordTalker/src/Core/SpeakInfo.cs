/*
 * Holds one utterance: its text, voice, rate, volume, the explicit markups and the helpers that
 * find more markups. BuildSsml must run after these are set. It writes plain chunks and markup XML
 * into an SSML body and records in Index how each SSML span maps back to a text position. Speaker
 * later uses Index with SsmlStartOffset to turn synthesizer word positions into text positions.
 * Voice uses FallbackVoice whenever no named voice was resolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Speech.Synthesis;
using Microsoft.Office.Interop.Word;

namespace East.WordTalker.Core
{
	/// <summary>
	/// 読み上げるテキスト情報。
	/// </summary>
	public class SpeakInfo
	{

		/// <summary>
		/// 読み上げ音声情報を取得、または設定します。
		/// </summary>
		private TtsVoice fallbackVoice;
		/// <summary>
		/// The constructor seeds this with the default Japanese voice, and the setter refuses null.
		/// </summary>
		public TtsVoice FallbackVoice
		{
			get { return fallbackVoice; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				fallbackVoice = value;
			}
		}

		/// <summary>
		/// 読み上げ音声情報を取得、または設定します
		/// </summary>
		private TtsVoice voice;
		public TtsVoice Voice
		{
			// voice stays null when VoiceName could not be resolved, so the fallback is spoken
			// instead.
			get { return voice ?? FallbackVoice; }
			set { voice = value; }
		}

		/// <summary>
		/// 読み上げ音声名を取得、または設定します。
		/// </summary>
		public string VoiceName
		{
			get { return Voice.Name; }
			set
			{
				try
				{
					// GetVoice throws for a null or empty name and returns null for an unknown
					// name; both cases leave voice null.
					voice = TtsVoice.GetVoice(value);
				}
				catch
				{
					voice = null;
				}
			}
		}

		/// <summary>
		/// 読み上げ速度を取得、または設定します。
		/// </summary>
		public int Rate { get; set; }

		/// <summary>
		/// 読み上げるテキストの初期文字列を取得します。
		/// コンストラクタ設定のみです。
		/// </summary>
		public string Text { get; }

		/// <summary>
		/// 読み上げるSSMLを取得します。
		/// </summary>
		public string TtsText { get; private set; }

		/// <summary>
		/// 文字インデックス一覧を取得します。
		/// </summary>
		public List<SpeakTextIndex> Index { get; private set; }

		/// <summary>
		/// プロンプトビルダーを取得します。
		/// </summary>
		public PromptBuilder Prompt { get; private set; }

		/// <summary>
		/// 読み上げるSSMLの音声部分以外のオフセットを取得します。
		/// </summary>
		public int SsmlStartOffset { get; private set; }

		/// <summary>
		/// 日本語テキストを含んでいるか取得します。
		/// </summary>
		public bool ContentsJapanese => Text.ContentsJapanese() || Markups.OfType<SpeakSubstitute>().Any(e => e.Alias.ContentsJapanese());

		/// <summary>
		/// 読み上げ時のボリュームを取得します。
		/// </summary>
		public int Volume { get; set; } = 100;

		/// <summary>
		/// 元文書範囲に対する文字範囲一覧を取得します。
		/// </summary>
		public List<CharacterRange> Charactors { get; } = new List<CharacterRange>();

		/// <summary>
		/// 読み補助タグの一覧を取得します。<para/>
		/// 読み補助タグの埋め込みに使用します。
		/// </summary>
		public List<SpeakMarkup> Markups { get; } = new List<SpeakMarkup>();

		/// <summary>
		/// 読み補助テキスト変換の一覧を取得します。
		/// </summary>
		public List<SpeakHelper> Helpers { get; } = new List<SpeakHelper>();

		/// <summary>
		/// デフォルトコンストラクタです。
		/// </summary>
		public SpeakInfo()
		{
			FallbackVoice = TtsVoice.DefaultJapaneseTts;
		}

		/// <summary>
		/// 指定文字列で本クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="text"></param>
		public SpeakInfo(string text) : this()
		{
			Text = text;
		}

		/// <summary>
		/// プロパティを設定後に呼び出して、読み上げ用プロンプトを構築します。
		/// </summary>
		public void BuildSsml()
		{
			List<SpeakTextIndex> map = new List<SpeakTextIndex>();
			StringBuilder ssml = new StringBuilder();
			// Every replacement swaps one character for one character, so the XML-sensitive
			// characters are removed and the indexes in Markups and Charactors still match.
			string text = Text.Replace("<", "＜").Replace(">", "＞").Replace("&", "＆").Replace("　", " ");
			int startIndex = 0;
			SpeakMarkup lastMarkup = null;
			// Helpers scan the replaced text, so their Index values share its coordinates with the
			// explicit markups.
			IEnumerable<SpeakMarkup> markups = Markups.Concat(Helpers.SelectMany(h => h.EnumerateMarkups(text)));
			// OrderBy is stable, so markups with the same Index and MarkupType keep their order:
			// explicit markups first, then helper markups in helper order.
			foreach (SpeakMarkup markup in markups.OrderBy(e => e.Index).ThenBy(e => e.MarkupType))
			{
				// A markup that starts inside the span of the last accepted markup is dropped; for
				// example, if the last markup has Index 5 and Length 3, one at 6 is skipped and
				// one at 8 is kept.
				if (lastMarkup == null || markup.Index >= lastMarkup.Index + lastMarkup.Length)
				{
					int pos = ssml.Length;
					if (startIndex < markup.Index)
					{
						string chunk = text.Substring(startIndex, markup.Index - startIndex);
						ssml.Append(chunk);
						// Move is the SSML offset minus the text offset; for example, a chunk
						// taken from text position 10 and written at SSML position 25 has Move 15,
						// so SSML position 27 maps back to text position 12.
						map.Add(new SpeakTextIndex { Start = pos, End = pos + chunk.Length - 1, Move = pos - startIndex });
						startIndex += chunk.Length;
						pos = ssml.Length;
					}
					string ssmlChunk = markup.ToXml();
					ssml.Append(ssmlChunk);
					map.Add(new SpeakTextIndex { Start = pos, End = pos + ssmlChunk.Length - 1, Markup = markup });
					// The text covered by the markup is skipped, because its XML already stands in
					// for it.
					startIndex += markup.Length;
					lastMarkup = markup;
				}
			}
			if (startIndex < text.Length)
			{
				int pos = ssml.Length;
				string chunk = text.Substring(startIndex);
				ssml.Append(chunk);
				map.Add(new SpeakTextIndex { Start = pos, End = pos + chunk.Length - 1, Move = pos - startIndex });
			}
			// Spaces are removed from the voice name, and xml:lang comes from the voice culture.
			string postSsml = $@"<voice name=""{Voice.Name.Replace(" ", "")}"" xml:lang=""{Voice.Culture.Name}"">{ssml.ToString()}</voice>";
			Index = map;
			Prompt = new PromptBuilder();
			Prompt.AppendSsmlMarkup(postSsml);
			postSsml = Prompt.ToXml();
			// The offset is taken just past the second '>' of the generated XML, which is where
			// the SSML body written above is taken to begin; Index offsets are relative to that
			// point.
			SsmlStartOffset = postSsml.IndexOf('>', postSsml.IndexOf('>') + 1) + 1;
			TtsText = postSsml;
		}
	}
}
