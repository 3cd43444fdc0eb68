/*
 * Round-trips a user dictionary through its CSV file and checks that the exported form feeds
 * MeCab. Each test gets its own temporary folder with user.csv as the path, and Dispose deletes
 * the folder. Word builds entries through UserDicEntryContext.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using DictionaryLib.Common;
using DictionaryLib.Controls;
using DictionaryLib.Dictionary;
using Xunit;

namespace East.WordTalker.Tests {
	public class UserDictionaryTests : IDisposable {
		readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		readonly string path;

		public UserDictionaryTests() {
			Directory.CreateDirectory(this.folder);
			this.path = Path.Combine(this.folder, "user.csv");
		}

		public void Dispose() {
			Directory.Delete(this.folder, true);
		}

		/// <summary>
		/// OriginalWord and Word get the same value. The note defaults to null.
		/// </summary>
		static WordInfo Word(string word, string yomi, string speechYomi, string note = null) {
			return new UserDicEntryContext {
				OriginalWord = word, Word = word, Yomi = yomi, SpeechYomi = speechYomi, Note = note,
			}.ToWordInfo();
		}

		[Fact]
		public void SavedWordsLoadBack() {
			var dic = new UserDictionary(this.path, Encoding.GetEncoding(932));
			// The note holds a comma and double quotes, so the reload matches only if saving
			// quotes and escapes CSV fields.
			var word = Word("晴天", "セイテン", "はれてん", "メモ, \"引用\" つき");
			word.Update = new DateTime(2026, 12, 13, 10, 20, 30, DateTimeKind.Local);
			word.Cost = 7;
			dic.WordList.Add(word);
			dic.Save();

			var loaded = new UserDictionary(this.path, Encoding.GetEncoding(932)).WordList.Single();
			foreach (var property in typeof(IWordInfo).GetProperties()) {
				// Each IWordInfo property must survive the round trip. A null on the saved word is
				// expected back as an empty string.
				Assert.Equal(property.GetValue(word) ?? "", property.GetValue(loaded));
			}
			// A missing file gives an empty word list rather than an exception.
			Assert.Empty(new UserDictionary(Path.Combine(this.folder, "none.csv"), Encoding.UTF8).WordList);
		}

		[Fact]
		public void ExportedDictionaryGivesTheSpokenReading() {
			var dic = new UserDictionary(this.path, Encoding.GetEncoding(932));
			dic.WordList.Add(Word("晴天", "セイテン", "はれてん"));
			dic.WordList.Add(Word("東西南北線", "トウザイナンボクセン", "とーざいなんぼくせん"));
			dic.Export();

			// A MeCab built on the same path picks up the exported entries and returns their
			// spoken readings. 本日 is not among them, so its reading text stays null.
			var nodes = new MeCab(this.path).Parse("本日は晴天なり。東西南北線に乗る").ToList();
			Assert.Equal("はれてん", nodes.Single(n => n.Surface == "晴天").GetReadingText());
			Assert.Equal("とーざいなんぼくせん", nodes.Single(n => n.Surface == "東西南北線").GetReadingText());
			Assert.Null(nodes.Single(n => n.Surface == "本日").GetReadingText());
		}
	}
}
