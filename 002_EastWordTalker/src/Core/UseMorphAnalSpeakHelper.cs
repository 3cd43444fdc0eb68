/*
 * Yields sub markups for words whose morphological analysis gives a reading. The MeCab instance is
 * cached and rebuilt whenever the user dictionary's .dic write time changes, so an exported
 * dictionary takes effect on the next enumeration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DictionaryLib.Common;
using East.WordTalker.Common;

namespace East.WordTalker.Core
{
	/// <summary>
	/// 形態素解析し、ユーザー読み辞書に読みがある単語をその読みに置き換えます。
	/// </summary>
	public class UseMorphAnalSpeakHelper : SpeakHelper
	{
		private MeCab mecab;

		/// <summary>
		/// mecab を作った時のユーザー辞書 (.dic) の更新日時です。辞書が書き出されると作り直します。
		/// </summary>
		private DateTime dicTime;

		/// <summary>
		/// ユーザー辞書 (.dic) が書き出されていればそれも使う MeCab を作ります。
		/// </summary>
		public static MeCab CreateMeCab() =>
			File.Exists(Path.ChangeExtension(AppPath.UserDictionaryPath, ".dic")) ? new MeCab(AppPath.UserDictionaryPath) : new MeCab();

		public override IEnumerable<SpeakMarkup> EnumerateMarkups(string text)
		{
			string dic = Path.ChangeExtension(AppPath.UserDictionaryPath, ".dic");
			// For a missing file this returns a fixed default time, so the file appearing or
			// disappearing also counts as a change.
			DateTime time = File.GetLastWriteTimeUtc(dic);
			if (this.mecab == null || time != this.dicTime)
			{
				this.mecab = CreateMeCab();
				this.dicTime = time;
			}
			int index = 0;
			foreach (var node in this.mecab.Parse(text))
			{
				// Index is advanced by LLength before the node and by Length after it, so each
				// markup starts at the node's surface.
				index += node.LLength();
				string reading = node.GetReadingText();
				if (!string.IsNullOrEmpty(reading))
				{
					yield return new SpeakSubstitute { MarkupType = SpeakMarkupType.MorphAnal, Index = index, Text = node.Surface, Alias = reading };
				}
				index += node.Length;
			}
		}
	}
}
