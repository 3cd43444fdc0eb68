/*
 * Turns a Word range into text for speech synthesis. EnumerateChars walks the range one Word
 * character at a time and classifies each one as a line end, an inline shape, a field result,
 * white space, another control character or a plain character. EnumerateReadingRange groups those
 * characters into space-separated words and yields subranges that switch between Japanese and
 * non-Japanese reading. CreateSpeakInfo builds the spoken text, a per-character map back to
 * document positions and substitution markups. Setup then chooses the English or Japanese voice
 * and helper set from the preferences. The helper instances are static and shared by every
 * SpeakInfo built here.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Wd = Microsoft.Office.Interop.Word;
using East.WordTalker.WordHelper;
using East.WordTalker.Preferences;

namespace East.WordTalker.Core
{
	/// <summary>
	/// Word読み上げ用の文字列ユーティリティです。
	/// </summary>
	static class SpeakExtentions
	{

		/// <summary>
		/// 指定した文字列をUnicodeコードに変換し、カンマ区切り16進数で表現した文字列を返します。
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public static string ToHexString(this string s) => string.Join(",", s.Select(ch => (int)ch).Select(i => i.ToString("X4")));

		/// <summary>
		/// 文章の改行、制御文字かを判定します。
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		private static bool IsEndControl(this string text) => text == "\r" || text == "\x0c" || text == "\x0b" || text == "\r\x07";

		/// <summary>
		/// スペースやタブか判定します。
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		private static bool IsWhiteSpace(this string text) => " " == text || "\t" == text;

		/// <summary>
		/// 文字列に日本語を含んでいるか取得します
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public static bool ContentsJapanese(this string text) => LanguageDetector.Japanese.IsMatch(text);

		/// <summary>
		/// 指定した範囲の文字を１文字ずつ Enumerate します。
		/// </summary>
		/// <param name="range"></param>
		/// <returns></returns>
		private static IEnumerable<WordChar> EnumerateChars(this Wd.Range range)
		{
			foreach (Wd.Range chRange in range.Characters)
			{
				// Characters whose Text is null produce no WordChar, so they leave no trace in the
				// text or in the position map.
				string ch = chRange.Text;
				if (ch == null)
				{
					continue;
				}

				if (ch.IsEndControl())
				{
					// Every line-end form is reduced to a single "\r", so even the two-character
					// "\r\x07" case adds one character of text.
					yield return new WordChar() { CharType = WordCharType.EndControl, Text = "\r", Start = chRange.Start, End = chRange.End };
				}
				else if (chRange.InlineShapes.Count > 0)	// オブジェクトが埋まっているときは文字で入力せず、オブジェクトから読む。
				{
					// Only the first inline shape is read, and its text is a single space so the
					// map keeps one entry while the shape's reading goes into Alias.
					Wd.InlineShape shape = chRange.InlineShapes.Cast<Wd.InlineShape>().First();
					yield return new WordChar { CharType = WordCharType.Shape, Text = " ", Alias = shape.GetReadingText(), Start = chRange.Start, End = chRange.End };
				}
				else if (ch == "\x15")
				{
					// Only formula fields whose result lies inside this character's range are
					// tried, and the break ends the loop after the first pattern that matches;
					// when no field matches, nothing is yielded and the character is dropped.
					foreach (Wd.Field field in chRange.Fields)
					{
						AddInTrace.TraceInformation(new WordField(field));
						if (field.IsFormula() && field.Result.InRange(chRange))
						{
							var match = field.MatchPhoneticGuide();
							if (match.Success)
							{
								// The whole match shares the field character's Start and End, so
								// every character of a multi-character Text later maps to the same
								// document range.
								yield return new WordChar { CharType = WordCharType.PhoneticGuide, Text = match.Groups[3].Value, Alias = match.Groups[2].Value, Start = chRange.Start, End = chRange.End };
								break;
							}

							match = field.MatchTypeSetting();
							if (match.Success)
							{
								yield return new WordChar { CharType = WordCharType.TypeSetting, Text = match.Groups[1].Value + match.Groups[2].Value, Start = chRange.Start, End = chRange.End };
								break;
							}

							match = field.MatchEnclosedCharactor();
							if (match.Success)
							{
								// An enclosed character is reported with the same TypeSetting
								// type, keeping only group 2 as its text.
								yield return new WordChar { CharType = WordCharType.TypeSetting, Text = match.Groups[2].Value, Start = chRange.Start, End = chRange.End };
								break;
							}

						}
					}
				}
				else if (ch.IsWhiteSpace())
				{
					yield return new WordChar { CharType = WordCharType.WhiteSpace, Text = " ", Start = chRange.Start, End = chRange.End };
				}
				else if (ch.Length == 1 && char.IsControl(ch[0]))
				{
					// Other control characters become a space but are not WhiteSpace, so
					// EnumerateReadingRange does not treat them as word breaks.
					yield return new WordChar { CharType = WordCharType.OtherControl, Text = " ", Start = chRange.Start, End = chRange.End };
				}
				else
				{
					yield return new WordChar { CharType = WordCharType.Charactor, Text = ch, Start = chRange.Start, End = chRange.End };
				}
			}

		}


		/// <summary>
		/// 音声合成に渡すテキストの位置マップ作りつつ、
		/// 日本語読みと英語読みの範囲を抽出する列挙メソッド
		/// </summary>
		/// <param name="range"></param>
		/// <param name="readPhoneticGuide"></param>
		/// <returns></returns>
		public static IEnumerable<Wd.Range> EnumerateReadingRange(this Wd.Range range, bool readPhoneticGuide)
		{
			// Each tuple is (document start, document end, contains Japanese) for one
			// space-separated word.
			List<Tuple<int, int, bool>> words = new List<Tuple<int, int, bool>>();
			StringBuilder sb = new StringBuilder();
			// prevEnd is the start of the word being collected: the range start at first, then the
			// End of the last separator.
			int prevEnd = range.Start;
			bool isJapanese = false;

			foreach (WordChar wordChar in EnumerateChars(range))
			{
				string value = wordChar.Text;

				if (wordChar.CharType == WordCharType.Shape)   // 図形は別名に置き換える
				{
					value = wordChar.Alias;
				}
				else if (wordChar.CharType == WordCharType.PhoneticGuide && readPhoneticGuide)    // フリガナ置き換えの場合は別名に置き換える。
				{
					value = wordChar.Alias;
				}

				if (wordChar.CharType == WordCharType.EndControl || wordChar.CharType == WordCharType.WhiteSpace)
				{
					if (sb.Length > 0)
					{
						AddInTrace.TraceInformation(new { text = sb.ToString(), isJapanese });
						// A word ends at the Start of the separator that closes it, so the
						// separator itself is not part of the word.
						words.Add(new Tuple<int, int, bool>(prevEnd, wordChar.Start, isJapanese));
						sb.Clear();
					}
					prevEnd = wordChar.End;
					isJapanese = false;
				}
				else
				{
					// One Japanese piece marks the whole word, so "ABCあ" counts as Japanese.
					isJapanese = isJapanese || value.ContentsJapanese();
					sb.Append(value);
				}

			}
			if (sb.Length > 0)
			{
				AddInTrace.TraceInformation(new { text = sb.ToString(), isJapanese });
				// The last word has no closing separator, so it runs to the end of the range.
				words.Add(new Tuple<int, int, bool>(prevEnd, range.End, isJapanese));
			}

			if (words.Count > 0)
			{
				// Consecutive words with the same flag are merged into one range that includes the
				// spaces between them; for example, the words E(0,3), E(4,7) and J(8,10) yield
				// [0,7] and then [8,10].
				Tuple<int, int, bool> currentWord = words.First();
				Tuple<int, int, bool> lastWord = currentWord;
				bool currentIsJapanese = currentWord.Item3;
				foreach (var word in words)
				{
					if (currentIsJapanese != word.Item3)
					{
						// Duplicate gives a new range, so the caller's range is never moved by
						// SetRange.
						Wd.Range r = range.Duplicate;
						r.SetRange(currentWord.Item1, lastWord.Item2);
						yield return r;
						currentWord = word;
						currentIsJapanese = word.Item3;
					}

					lastWord = word;
				}

				range = range.Duplicate;
				range.SetRange(currentWord.Item1, lastWord.Item2);
				yield return range;
			}

		}

		public static SpeakInfo CreateSpeakInfo(this IReadingPreference preference, Wd.Range range)
		{
			bool readPhoneticGuide = preference.ReadPhoneticGuide;
			StringBuilder sb = new StringBuilder();
			List<CharacterRange> map = new List<CharacterRange>();
			List<SpeakMarkup> markups = new List<SpeakMarkup>();
			int move = 0;
			// List numbering is added only when the range begins at its first paragraph, and the
			// map gets one empty entry per added character; for example, "1." plus a tab adds
			// three entries so map indexes match text indexes.
			if (range.Paragraphs.First.Range.Start == range.Start)
			{
				string listString = range.ListFormat.ListString;
				if (!string.IsNullOrEmpty(listString))
				{
					sb.Append(listString);
					sb.Append("\t");
					map.AddRange(Enumerable.Repeat(new CharacterRange(), listString.Length + 1));
				}
			}
			foreach (WordChar wordChar in EnumerateChars(range))
			{
				// Each line end lowers move by one and any other character resets it, so after the
				// loop move is minus the number of trailing line ends; for example, text ending
				// "\r\r" gives -2 and MoveEnd pulls the range end back past them.
				if (wordChar.CharType == WordCharType.EndControl)
				{
					move--;
				}
				else
				{
					move = 0;
				}

				if (wordChar.CharType == WordCharType.Shape)       // 図形は別名に置き換える
				{
					// Index is taken before the text is appended, so it points at the first
					// position of the substituted text.
					markups.Add(new SpeakSubstitute { MarkupType = SpeakMarkupType.Shape, Index = sb.Length, Text = wordChar.Text, Alias = wordChar.Alias });
				}
				else if (wordChar.CharType == WordCharType.PhoneticGuide && readPhoneticGuide)    // フリガナ置き換えの場合は別名に置き換える。
				{
					markups.Add(new SpeakSubstitute { MarkupType = SpeakMarkupType.PhoneticGuide, Index = sb.Length, Text = wordChar.Text, Alias = wordChar.Alias });
				}
				sb.Append(wordChar.Text);
				// Multi-character field text repeats the same WordChar once per character, so map
				// length always equals text length.
				map.AddRange(Enumerable.Repeat(wordChar, wordChar.Text.Length));
			}
			range.MoveEnd(Wd.WdUnits.wdCharacter, move);

			// Only the text loses its trailing "\r"; Charactors still holds their entries, so the
			// map can be longer than Text.
			SpeakInfo info = new SpeakInfo(sb.ToString().TrimEnd('\r'));
			info.Charactors.AddRange(map);
			info.Markups.AddRange(markups);
			info.Setup(preference);

			return info;
		}

		private static UseMorphAnalSpeakHelper UseMorphAnalSpeakHelper = new UseMorphAnalSpeakHelper();
		private static ReadSymbolHelper ReadSymbolHelper = new ReadSymbolHelper();
		private static EnglishReadSymbolHelper EnglishReadSymbolHelper = new EnglishReadSymbolHelper();
		private static ReadBlankHelper ReadBlankHelper = new ReadBlankHelper();
		private static ReadLeftBracketHelper ReadLeftBracketHelper = new ReadLeftBracketHelper(false);
		private static ReadRightBracketHelper ReadRightBracketHelper = new ReadRightBracketHelper(false);
		private static ReadAlphabeticalHelper ReadAlphabeticalHelper = new ReadAlphabeticalHelper();
		private static ReadLeftBracketHelper English_ReadLeftBracketHelper = new ReadLeftBracketHelper(true);
		private static ReadRightBracketHelper English_ReadRightBracketHelper = new ReadRightBracketHelper(true);

		public static void Setup(this SpeakInfo info, IReadingPreference preference)
		{
			// The English branch is used only when it is enabled and neither the text nor any
			// substitute alias contains Japanese; its fallback becomes the default English voice,
			// so a VoiceName that does not resolve still speaks English.
			if (preference.UseEnglishTts && !info.ContentsJapanese)
			{
				info.FallbackVoice = TtsVoice.DefaultEnglishTts;
				info.Helpers.AddRange(preference.English.GetHelpers());
				info.VoiceName = preference.English.ActiveSpeaker.TtsName;
				info.Volume = preference.English.ActiveSpeaker.Volume;
				info.Rate = preference.English.ActiveSpeaker.Rate;
			}
			else
			{
				info.Helpers.AddRange(preference.GetHelpers());
				info.VoiceName = preference.ActiveSpeaker.TtsName;
				info.Volume = preference.ActiveSpeaker.Volume;
				info.Rate = preference.ActiveSpeaker.Rate;
			}
		}

		/// <summary>
		/// The symbol helper is always present, and the other helpers are added in a fixed order
		/// depending on the reading preferences.
		/// </summary>
		public static IEnumerable<SpeakHelper> GetHelpers(this IReadingPreference preference)
		{
			yield return ReadSymbolHelper;
			if (preference.ReadSpace) yield return ReadBlankHelper;
			if (preference.ReadBrackets) { yield return ReadLeftBracketHelper; yield return ReadRightBracketHelper; }
			if (preference.ReadAlphabetical) yield return ReadAlphabeticalHelper;
			if (preference.UseMorphAnal) yield return UseMorphAnalSpeakHelper;
		}

		public static IEnumerable<SpeakHelper> GetHelpers(this IEnglishReadingPreference preference)
		{
			yield return EnglishReadSymbolHelper;
			// The word-break helper is created per call because it carries the pause value; the
			// other English helpers are shared instances.
			if (preference.WordReadingPause > 0) yield return new EnglishWordBreakHelper(preference.WordReadingPause);
			if (preference.ReadBrackets) { yield return English_ReadLeftBracketHelper; yield return English_ReadRightBracketHelper; }
		}
	}
}
