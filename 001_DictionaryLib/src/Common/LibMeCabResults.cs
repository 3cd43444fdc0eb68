/*
 * Splits MeCab output on newlines, drops each line that is exactly EOS and builds a LibMeCabNode
 * from every other line; an empty line makes that node constructor throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DictionaryLib.Common {
	/// <summary>
	/// MeCabの解析結果を格納するクラス
	/// </summary>
	public class LibMeCabResults : List<LibMeCabNode> {
		/// <summary>
		/// インスタンスコンストラクタ
		/// </summary>
		public LibMeCabResults(string text) {
			if (string.IsNullOrEmpty(text)) {
				throw new ArgumentException("text");
			}
			this.AddRange(
				text.Split('\n')
					.Where(s => s != "EOS")
					.Select(s => new LibMeCabNode(s)));
		}
	}
}
