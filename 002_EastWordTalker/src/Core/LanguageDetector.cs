using System.Linq;
using System.Text.RegularExpressions;

namespace East.WordTalker.Core
{
	/// <summary>
	/// 言語判定です。
	/// </summary>
	public static class LanguageDetector
	{
		/// <summary>
		/// 設定 (wordtalker セクション) の lang="ja" の文字に一致する正規表現を取得します。
		/// </summary>
		public static Regex Japanese { get; } = new Regex(WordTalkerConfigration.GetConfigration()?.Detectors.Elements.FirstOrDefault(e => e.Language == "ja")?.RegexPattern);
	}
}
