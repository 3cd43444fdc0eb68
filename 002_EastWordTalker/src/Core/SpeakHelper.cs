/*
 * Finds places in a text that need reading help and yields SpeakMarkup objects positioned by
 * character index. The CharacterSpeakHelper subclasses check each character against a fixed table
 * and emit a substitute with the matching reading. ReadAlphabeticalHelper spells out runs of
 * letters, and EnglishWordBreakHelper emits a timed break after each English word. Results are
 * produced lazily, so the scan only runs when the caller enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace East.WordTalker.Core
{
	/// <summary>
	/// 読み上げテキストに読み補助タグを付ける処理の基底です。
	/// </summary>
	public abstract class SpeakHelper
	{
		/// <summary>
		/// テキスト上の位置を持つ読み補助タグを列挙します。
		/// </summary>
		public abstract IEnumerable<SpeakMarkup> EnumerateMarkups(string text);
	}

	/// <summary>
	/// 表にある文字を１文字ずつその読みに置き換えます。
	/// </summary>
	public abstract class CharacterSpeakHelper : SpeakHelper
	{
		private readonly SpeakMarkupType type;
		private readonly string chars;
		private readonly string[] aliases;

		/// <summary>
		/// aliases は chars の各文字の読みです。少ない分は最後の読みを使います。
		/// </summary>
		protected CharacterSpeakHelper(SpeakMarkupType type, string chars, params string[] aliases)
		{
			this.type = type;
			this.chars = chars;
			this.aliases = aliases;
		}

		public override IEnumerable<SpeakMarkup> EnumerateMarkups(string text)
		{
			for (int i = 0; i < text.Length; i++)
			{
				// IndexOf gives the table position, and n picks the alias clamped to the last one.
				// With a single alias every table character reads the same, so ReadBlankHelper
				// reads both space widths as スペース. At least one alias is needed.
				int n = this.chars.IndexOf(text[i]);
				if (n >= 0)
				{
					yield return new SpeakSubstitute { MarkupType = this.type, Index = i, Text = text.Substring(i, 1), Alias = this.aliases[Math.Min(n, this.aliases.Length - 1)] };
				}
			}
		}
	}

	/// <summary>
	/// 記号を読みます（常に使用）。
	/// </summary>
	public class ReadSymbolHelper : CharacterSpeakHelper
	{
		/// <summary>
		/// 15 characters and 15 readings, paired by position, so the full-width and half-width
		/// forms of a symbol share one reading.
		/// </summary>
		public ReadSymbolHelper() : base(SpeakMarkupType.Symbol, "※〒＆％%＋+＝=＠@＃#＜＞",
			"こめじるし", "ゆうびん", "アンド", "パーセント", "パーセント", "プラス", "プラス", "イコール", "イコール", "アット", "アット", "シャープ", "シャープ", "しょうなり", "だいなり") { }
	}

	/// <summary>
	/// 英語の記号を読みます。
	/// </summary>
	public class EnglishReadSymbolHelper : CharacterSpeakHelper
	{
		public EnglishReadSymbolHelper() : base(SpeakMarkupType.Symbol, "＆％%＋+＝=＠@＃#＜＞",
			"and", "percent", "percent", "plus", "plus", "equals", "equals", "at", "at", "number", "number", "less than", "greater than") { }
	}

	/// <summary>
	/// スペース（半角・全角）を読みます。
	/// </summary>
	public class ReadBlankHelper : CharacterSpeakHelper
	{
		public ReadBlankHelper() : base(SpeakMarkupType.Space, " 　", "スペース") { }
	}

	/// <summary>
	/// 開きかっこを読みます。
	/// </summary>
	public class ReadLeftBracketHelper : CharacterSpeakHelper
	{
		public ReadLeftBracketHelper(bool english) : base(SpeakMarkupType.Brackets, "(（「『【［[", english ? "open bracket" : "かっこ") { }
	}

	/// <summary>
	/// 閉じかっこを読みます。
	/// </summary>
	public class ReadRightBracketHelper : CharacterSpeakHelper
	{
		public ReadRightBracketHelper(bool english) : base(SpeakMarkupType.Brackets, ")）」』】］]", english ? "close bracket" : "かっことじ") { }
	}

	/// <summary>
	/// 英字の並びを１文字ずつ読みます（ABC → エー ビー シー）。
	/// </summary>
	public class ReadAlphabeticalHelper : SpeakHelper
	{
		/// <summary>
		/// Readings for A to Z in order; the index is the uppercase ASCII letter minus 'A'.
		/// </summary>
		private static readonly string[] letters = "エー,ビー,シー,ディー,イー,エフ,ジー,エイチ,アイ,ジェー,ケー,エル,エム,エヌ,オー,ピー,キュー,アール,エス,ティー,ユー,ブイ,ダブリュー,エックス,ワイ,ゼット".Split(',');

		/// <summary>
		/// Full-width letters are shifted down by 0xFEE0 to ASCII before uppercasing. For example,
		/// 'ｂ' becomes 'b', then 'B', index 1, ビー, and the run ABC gives "エー ビー シー".
		/// </summary>
		public override IEnumerable<SpeakMarkup> EnumerateMarkups(string text) =>
			Regex.Matches(text, "[A-Za-zＡ-Ｚａ-ｚ]+").Cast<Match>().Select(m => new SpeakSubstitute
			{
				MarkupType = SpeakMarkupType.Alphabetical,
				Index = m.Index,
				Text = m.Value,
				Alias = string.Join(" ", m.Value.Select(c => letters[char.ToUpperInvariant(c >= 'Ａ' ? (char)(c - 0xFEE0) : c) - 'A'])),
			});
	}

	/// <summary>
	/// 英単語ごとに間を置きます。
	/// </summary>
	public class EnglishWordBreakHelper : SpeakHelper
	{
		private readonly int pause;

		/// <param name="pause">間の長さ（ミリ秒）</param>
		public EnglishWordBreakHelper(int pause)
		{
			this.pause = pause;
		}

		/// <summary>
		/// The break is placed right after each word, at Index + Length, so in "don't stop" breaks
		/// land at 5 and 10; a single apostrophe part stays inside the word.
		/// </summary>
		public override IEnumerable<SpeakMarkup> EnumerateMarkups(string text) =>
			Regex.Matches(text, "[A-Za-z]+(?:'[A-Za-z]+)?").Cast<Match>().Select(m => new SpeakBreak { Index = m.Index + m.Length, Time = this.pause });
	}
}
