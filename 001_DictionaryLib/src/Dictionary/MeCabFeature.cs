/*
 * Immutable four-level IPA part of speech with value equality. All lists the eleven choices, nouns
 * first.
 */
using System.Collections.Generic;

namespace DictionaryLib.Dictionary {
	/// <summary>
	/// ユーザー辞書の単語が取れるIPA辞書の品詞(素性1～4)
	/// </summary>
	public class MeCabFeature {
		public MeCabFeature(string feature1, string feature2, string feature3, string feature4) {
			this.Feature1 = feature1;
			this.Feature2 = feature2;
			this.Feature3 = feature3;
			this.Feature4 = feature4;
		}

		public string Feature1 { get; }
		public string Feature2 { get; }
		public string Feature3 { get; }
		public string Feature4 { get; }

		/// <summary>
		/// 選べる品詞の一覧(名詞が先)
		/// </summary>
		public static IEnumerable<MeCabFeature> All { get; } = new[] {
			new MeCabFeature("名詞", "一般", "*", "*"),
			new MeCabFeature("名詞", "固有名詞", "一般", "*"),
			new MeCabFeature("名詞", "固有名詞", "人名", "一般"),
			new MeCabFeature("名詞", "固有名詞", "人名", "姓"),
			new MeCabFeature("名詞", "固有名詞", "人名", "名"),
			new MeCabFeature("名詞", "固有名詞", "地域", "一般"),
			new MeCabFeature("名詞", "固有名詞", "組織", "*"),
			new MeCabFeature("名詞", "サ変接続", "*", "*"),
			new MeCabFeature("名詞", "形容動詞語幹", "*", "*"),
			new MeCabFeature("副詞", "一般", "*", "*"),
			new MeCabFeature("感動詞", "*", "*", "*"),
		};

		/// <summary>
		/// Yields the comma-joined form, such as 名詞,固有名詞,人名,姓, on which Equals and GetHashCode both
		/// rest.
		/// </summary>
		public override string ToString() {
			return string.Join(",", this.Feature1, this.Feature2, this.Feature3, this.Feature4);
		}

		public override bool Equals(object obj) {
			// Two instances built from the same four strings are equal, so All.Contains or a list
			// selection finds an entry that was built elsewhere.
			return obj is MeCabFeature other && this.ToString() == other.ToString();
		}

		public override int GetHashCode() {
			return this.ToString().GetHashCode();
		}
	}
}
