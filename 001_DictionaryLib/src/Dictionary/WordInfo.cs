/*
 * Mutable record of one user-dictionary word. Its 18 properties are declared in the same order as
 * the CSV columns UserDictionary saves and loads, while Export writes a fixed cost of 100 and
 * empty context ids instead of Cost and the context-id properties.
 */
using System;

namespace DictionaryLib.Dictionary {
	/// <summary>
	/// 単語情報
	/// </summary>
	public class WordInfo : IWordInfo {
		public Guid Id { get; set; }
		public string Word { get; set; }
		public string OriginalWord { get; set; }
		public string Feature1 { get; set; }
		public string Feature2 { get; set; }
		public string Feature3 { get; set; }
		public string Feature4 { get; set; }
		public string Yomi { get; set; }
		public string SpeechYomi { get; set; }
		public string Note { get; set; }
		public DateTime Update { get; set; }
		public string LeftContextId { get; set; }
		public string RightContextId { get; set; }
		public int Cost { get; set; }
		public string Conjugations { get; set; }
		public string ConjugationsType { get; set; }
		public string Base { get; set; }
		public string Pronunciation { get; set; }
	}
}
