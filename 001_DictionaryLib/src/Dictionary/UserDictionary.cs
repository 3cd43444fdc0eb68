/*
 * Keeps a reading dictionary as an 18-column CSV and compiles it into a MeCab user dictionary. The
 * constructor loads any existing file into WordList, and Save writes WordList back in the same
 * column order. Export writes a temporary MeCab source CSV beside the file and runs the indexer to
 * produce the .dic with the same base name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DictionaryLib.Common;
using Microsoft.VisualBasic.FileIO;

namespace DictionaryLib.Dictionary {
	/// <summary>
	/// ユーザー読み辞書(CSV)とそのMeCabユーザー辞書
	/// </summary>
	public class UserDictionary {
		/// <summary>
		/// MeCabユーザー辞書に書く単語のコスト
		/// </summary>
		const int WordCost = 100;
		readonly string path;
		readonly Encoding encoding;

		public UserDictionary(string path, Encoding encoding) {
			this.path = path;
			this.encoding = encoding;
			if (File.Exists(path)) {
				// A missing file leaves WordList empty. Quoted fields may hold commas, quotes and
				// line breaks as ToCsv writes them, while a short row or a bad Guid, date or
				// number throws.
				using (var parser = new TextFieldParser(path, encoding) { TextFieldType = FieldType.Delimited, HasFieldsEnclosedInQuotes = true }) {
					parser.SetDelimiters(",");
					while (!parser.EndOfData) {
						var f = parser.ReadFields();
						this.WordList.Add(new WordInfo {
							Id = Guid.Parse(f[0]), Word = f[1], OriginalWord = f[2],
							Feature1 = f[3], Feature2 = f[4], Feature3 = f[5], Feature4 = f[6],
							Yomi = f[7], SpeechYomi = f[8], Note = f[9],
							Update = DateTime.Parse(f[10], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
							LeftContextId = f[11], RightContextId = f[12], Cost = int.Parse(f[13]),
							Conjugations = f[14], ConjugationsType = f[15], Base = f[16], Pronunciation = f[17],
						});
					}
				}
			}
		}

		/// <summary>
		/// 単語の一覧
		/// </summary>
		public List<WordInfo> WordList { get; } = new List<WordInfo>();

		/// <summary>
		/// 全項目をCSVで保存します
		/// </summary>
		public void Save() {
			// Update uses the round-trip "o" format so that parsing with RoundtripKind restores
			// its Kind. A null field is written as empty and reads back as an empty string.
			File.WriteAllLines(this.path, this.WordList.Select(w => ToCsv(
				w.Id.ToString(), w.Word, w.OriginalWord, w.Feature1, w.Feature2, w.Feature3, w.Feature4,
				w.Yomi, w.SpeechYomi, w.Note, w.Update.ToString("o", CultureInfo.InvariantCulture),
				w.LeftContextId, w.RightContextId, w.Cost.ToString(), w.Conjugations, w.ConjugationsType,
				w.Base, w.Pronunciation)), this.encoding);
		}

		/// <summary>
		/// MeCabのユーザー辞書(.dic)を作ります。発音用の読み(SpeechYomi)は10番目の素性になります
		/// </summary>
		public void Export() {
			if (this.WordList.Count == 0) {
				// mecab-dict-index fails on an empty source; without words there is no user dictionary.
				File.Delete(Path.ChangeExtension(this.path, ".dic"));
				return;
			}
			// For a path ending in user.csv, the source is user.mecab.csv and the output is
			// user.dic.
			var source = Path.ChangeExtension(this.path, ".mecab.csv");
			// GetBytes writes no byte order mark, which mecab-dict-index would take as part of the first word.
			File.WriteAllBytes(source, this.encoding.GetBytes(string.Concat(this.WordList.Select(w => ToCsv(
				w.Word, "", "", WordCost.ToString(), w.Feature1, w.Feature2, w.Feature3, w.Feature4, "*", "*",
				w.Base, w.Yomi, w.Pronunciation, w.SpeechYomi) + "\n"))));
			try {
				var info = new ProcessStartInfo(MeCabConfig.IndexExe,
					string.Format("-d \"{0}\" -u \"{1}\" -f {2} -t {3} \"{4}\"", MeCabConfig.IpaDicSource,
						Path.ChangeExtension(this.path, ".dic"), this.encoding.WebName, MeCabConfig.Encoding.WebName, source)) {
					UseShellExecute = false,
					CreateNoWindow = true,
					RedirectStandardOutput = true,
					RedirectStandardError = true,
				};
				using (var process = Process.Start(info)) {
					// Standard output is drained asynchronously while standard error is read to
					// the end, so neither redirected pipe can fill and stall the indexer.
					process.StandardOutput.ReadToEndAsync();
					var error = process.StandardError.ReadToEnd();
					process.WaitForExit();
					if (process.ExitCode != 0) {
						throw new InvalidOperationException(error);
					}
				}
			} finally {
				File.Delete(source);
			}
		}

		/// <summary>
		/// Quotes a field only when it holds a comma, quote or line break, doubling inner quotes:
		/// say "hi" becomes "say ""hi""", and plain fields pass unchanged.
		/// </summary>
		static string ToCsv(params string[] fields) {
			return string.Join(",", fields.Select(f =>
				f != null && f.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + f.Replace("\"", "\"\"") + "\"" : f));
		}
	}
}
