using System.Security;

namespace East.WordTalker.Core
{
	/// <summary>
	/// 読み上げテキストに埋め込む読み補助タグです。
	/// </summary>
	public abstract class SpeakMarkup
	{
		/// <summary>
		/// テキスト上の開始位置を取得、または設定します。
		/// </summary>
		public int Index { get; set; }

		/// <summary>
		/// タグの種別を取得、または設定します。
		/// </summary>
		public SpeakMarkupType MarkupType { get; set; }

		/// <summary>
		/// タグが置き換えるテキストの文字数を取得します。
		/// </summary>
		public virtual int Length => 0;

		/// <summary>
		/// SSML を返します。
		/// </summary>
		public abstract string ToXml();
	}

	/// <summary>
	/// テキストを別名で読ませるタグ (sub) です。
	/// </summary>
	public class SpeakSubstitute : SpeakMarkup
	{
		/// <summary>
		/// 置き換えられるテキストを取得、または設定します。
		/// </summary>
		public string Text { get; set; }

		/// <summary>
		/// 読み上げる別名を取得、または設定します。
		/// </summary>
		public string Alias { get; set; }

		public override int Length => this.Text.Length;

		public override string ToXml() => $"<sub alias=\"{SecurityElement.Escape(this.Alias)}\">{SecurityElement.Escape(this.Text)}</sub>";
	}

	/// <summary>
	/// 間を置くタグ (break) です。
	/// </summary>
	public class SpeakBreak : SpeakMarkup
	{
		public SpeakBreak()
		{
			this.MarkupType = SpeakMarkupType.Break;
		}

		/// <summary>
		/// 間の長さ（ミリ秒）を取得、または設定します。
		/// </summary>
		public int Time { get; set; }

		public override string ToXml() => $"<break time=\"{this.Time}ms\"/>";
	}
}
