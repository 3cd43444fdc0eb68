namespace East.WordTalker.Core
{
	/// <summary>
	/// SSML 上の範囲と元テキストとの対応です。
	/// </summary>
	public class SpeakTextIndex
	{
		/// <summary>
		/// SSML 上の開始位置を取得、または設定します。
		/// </summary>
		public int Start { get; set; }

		/// <summary>
		/// SSML 上の終了位置（この位置を含む）を取得、または設定します。
		/// </summary>
		public int End { get; set; }

		/// <summary>
		/// テキストの範囲で、SSML 上の位置からテキスト上の位置を引いた値を取得、または設定します。
		/// </summary>
		public int Move { get; set; }

		/// <summary>
		/// タグの範囲で、そのタグを取得、または設定します。
		/// </summary>
		public SpeakMarkup Markup { get; set; }
	}
}
