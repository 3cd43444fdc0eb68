using System;
using System.Collections.Generic;

namespace DictionaryLib.Dictionary {
	/// <summary>
	///	単語情報が実装するインターフェースです
	/// </summary>
	public interface IWordInfo {
		/// <summary>
		/// ID
		/// </summary>
		Guid Id { get; set; }

		/// <summary>
		/// 単語
		/// </summary>
		string Word { get; set; }

		/// <summary>
		/// 単語のオリジナル
		/// </summary>
		string OriginalWord { get; set; }

		/// <summary>
		/// 素性1
		/// </summary>
		string Feature1 { get; set; }

		/// <summary>
		/// 素性2
		/// </summary>
		string Feature2 { get; set; }

		/// <summary>
		/// 素性3
		/// </summary>
		string Feature3 { get; set; }

		/// <summary>
		/// 素性4
		/// </summary>
		string Feature4 { get; set; }

		/// <summary>
		/// 読み
		/// </summary>
		string Yomi { get; set; }

		/// <summary>
		/// 発音
		/// </summary>
		string SpeechYomi { get; set; }

		/// <summary>
		/// メモ
		/// </summary>
		string Note { get; set; }

		/// <summary>
		/// データを更新した日付時刻
		/// </summary>
		DateTime Update { get; set; }

		/// <summary>
		/// 左コンテキストIDだけど使わない
		/// </summary>
		string LeftContextId { get; set; }

		/// <summary>
		/// 右コンテキストIDだけど使わない
		/// </summary>
		string RightContextId { get; set; }

		/// <summary>
		/// コストだけど使わない
		/// </summary>
		int Cost { get; set; }

		/// <summary>
		/// 活用形だけど多分使わない
		/// </summary>
		string Conjugations { get; set; }

		/// <summary>
		/// 活用形だけど多分使わない
		/// </summary>
		string ConjugationsType { get; set; }

		/// <summary>
		/// 辞書登録時には原形(Word)と同一、解析時には辞書登録された原形
		/// </summary>
		string Base { get; set; }

		/// <summary>
		/// 解析結果としての単語のカタカナ発音
		/// </summary>
		string Pronunciation { get; set; }
	}
}
