using System;
using System.Collections.Generic;
using System.Linq;

namespace DictionaryLib.Common {
	/// <summary>
	/// MeCabの解析結果を表現するクラス
	/// </summary>
	public class LibMeCabNode {
		/// <summary>
		/// 素性のデータ
		/// </summary>
		List<string> data = new List<string>();

		/// <summary>
		/// インスタンスコンストラクタ
		/// </summary>
		public LibMeCabNode(string text) {
			if (string.IsNullOrEmpty(text)) {
				throw new ArgumentException("text");
			}

			// At most two parts, so only the first tab separates the surface from the
			// comma-separated features.
			var parts = text.Split(new[] { '\t' }, 2);
			this.Surface = parts.FirstOrDefault();
			// With no feature part, data stays empty and every feature getter returns null.
			if (parts.Length > 1 && !string.IsNullOrEmpty(parts[1])) {
				this.data.AddRange(parts[1].Split(','));
			}
		}

		/// <summary>
		/// 解析対象の文字列の単語
		/// </summary>
		public string Surface { get; }
		/// <summary>
		/// 品詞
		/// </summary>
		public string Class {
			// Indices 0 to 8 follow MeCab's feature column order. A missing column yields null.
			get { return GetAt(0); }
		}
		/// <summary>
		/// 品詞細分類1
		/// </summary>
		public string FineClass1 {
			get { return GetAt(1); }
		}
		/// <summary>
		/// 品詞細分類2
		/// </summary>
		public string FineClass2 {
			get { return GetAt(2); }
		}
		/// <summary>
		/// 品詞細分類3
		/// </summary>
		public string FineClass3 {
			get { return GetAt(3); }
		}
		/// <summary>
		/// 活用型
		/// </summary>
		public string FormType {
			get { return GetAt(4); }
		}
		/// <summary>
		/// 活用形
		/// </summary>
		public string Form {
			get { return GetAt(5); }
		}
		/// <summary>
		/// 原形
		/// </summary>
		public string OriginalForm {
			get { return GetAt(6); }
		}
		/// <summary>
		/// 読み(日本語)
		/// </summary>
		public string Reading {
			get { return GetAt(7); }
		}
		/// <summary>
		/// 発音(日本語)
		/// </summary>
		public string Pronunciation {
			get { return GetAt(8); }
		}

		/// <summary>
		/// 未知語
		/// </summary>
		public bool IsUnknown {
			// True only because LibMeCab passes --unk-feature, which puts this marker in the first
			// column.
			get { return this.Class == LibMeCab.Unknown; }
		}

		/// <summary>
		/// 指定したインデックスの文字列を取得する
		/// </summary>
		public string GetAt(int index) {
			// Indices past the end give null. A negative index throws from the list indexer.
			if (index >= this.data.Count) {
				return null;
			} else {
				return this.data[index];
			}
		}

		/// <summary>
		/// 文字列化
		/// </summary>
		public override string ToString() {
			// A node with no features prints as the surface followed by a bare tab.
			return string.Format("{0}\t{1}", Surface, string.Join(",", this.data));
		}
	}
}
