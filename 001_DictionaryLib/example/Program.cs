/*
 * Command-line demo that prints each morpheme's surface, hiragana reading and IsYomiWord result.
 * Given a word and a reading, it saves them in a throwaway user dictionary, exports the MeCab .dic
 * and parses the text again.
 */
using System;
using System.IO;
using System.Text;
using DictionaryLib.Common;
using DictionaryLib.Dictionary;

namespace DictionaryExample {
	/// <summary>
	/// 使い方: DictionaryExample.exe 文章 [単語 発音]
	/// 文章の単語ごとに読みを表示し、単語と発音を指定したときはユーザー辞書に登録してもう一度解析します
	/// </summary>
	class Program {
		static int Main(string[] args) {
			// Exactly one or three arguments are accepted; anything else prints usage and exits
			// with code 2.
			if (args.Length != 1 && args.Length != 3) {
				Console.Error.WriteLine("usage: DictionaryExample.exe TEXT [WORD SPOKEN-READING]");
				return 2;
			}
			Console.OutputEncoding = new UTF8Encoding(false);
			foreach (var node in new MeCab().Parse(args[0])) {
				Console.WriteLine("{0}\t{1}\t{2}", node.Surface, node.GetYomi()?.ToHiragana(), node.IsYomiWord());
			}
			if (args.Length == 3) {
				// A random folder name keeps separate runs from sharing user.csv or the user.dic
				// that Export writes beside it; the recursive delete at the end removes both.
				var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				Directory.CreateDirectory(folder);
				var path = Path.Combine(folder, "user.csv");
				var dic = new UserDictionary(path, Encoding.UTF8);
				dic.WordList.Add(new WordInfo {
					Id = Guid.NewGuid(), OriginalWord = args[1], Word = args[1], Base = args[1],
					Feature1 = "名詞", Feature2 = "一般", Feature3 = "*", Feature4 = "*",
					Yomi = args[2], Pronunciation = args[2], SpeechYomi = args[2], Update = DateTime.Now,
				});
				dic.Save();
				dic.Export();
				Console.WriteLine("-- user dictionary {0}", path);
				foreach (var node in new MeCab(path).Parse(args[0])) {
					Console.WriteLine("{0}\t{1}", node.Surface, node.GetReadingText() ?? node.GetYomi()?.ToHiragana());
				}
				Directory.Delete(folder, true);
			}
			return 0;
		}
	}
}
