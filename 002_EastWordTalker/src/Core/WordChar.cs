using System;

namespace East.WordTalker.Core
{
	/// <summary>
	/// Start and End are document positions, matching Word.Range offsets.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("Text = {Text}, Start = {Start}, End = {End}")]
	public class CharacterRange
	{
		/// <summary>
		/// 文字本体、または対象とする文字列を取得、または設定します。
		/// </summary>
		public string Text { get; set; }

		/// <summary>
		/// 文書上での Word.Range.Start を取得、または設定します。
		/// </summary>
		public int Start { get; set; }

		/// <summary>
		/// 文書上での Word.Range.End を取得、または設定します。
		/// </summary>
		public int End { get; set; }
	}

	/// <summary>
	/// One entry per character returned by Range.Characters; Alias holds the spoken replacement for
	/// shapes and phonetic guides.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("CharType = {CharType}, Text = {Text}, Code = {ToHexString()}, Start = {Start}, End = {End}")]
	public class WordChar : CharacterRange
	{
		/// <summary>
		/// 文字種別を取得、または設定します。
		/// </summary>
		public WordCharType CharType { get; set; }

		/// <summary>
		/// Text に対応する別名を取得、または設定します。
		/// </summary>
		public string Alias { get; set; }

		/// <summary>
		/// Textの各文字を16進数コードに変換して返します
		/// </summary>
		/// <returns></returns>
		public string ToHexString() => Text?.ToHexString() ?? string.Empty;
	}

}
