// Stand-in for NMeCab's feature helper (NMeCab.Extension), written from DictionaryLib's calls.
namespace NMeCab.Extension {
	public static class MeCabNodeExtension {
		/// <summary>
		/// 素性のn番目(0から)の項目。無いときはnull
		/// </summary>
		public static string GetFeatureItem(this MeCabNode node, int index) {
			var items = (node.Feature ?? "").Split(',');
			return index < items.Length ? items[index] : null;
		}
	}
}
