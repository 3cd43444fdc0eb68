using System.Linq;
using System.Text.RegularExpressions;
using Word = Microsoft.Office.Interop.Word;

namespace East.WordTalker.WordHelper
{
    static class FieldUtil
    {
        /// <summary>
        /// Combined characters: group 1 the upper text, group 2 the lower text.
        /// </summary>
        public const string ExtractTypeSettingPattern = @"\\o\(\\s\\up \d{1,2}\(([^\)]*)\),\\s\\do \d{1,2}\(([^\)]*)\)\)";

        /// <summary>
        /// Enclosed character: group 1 the enclosure, group 2 the character (its optional up-shift left out).
        /// </summary>
        public const string ExtractEnclosedCharactorPattern = @"\\o\\ac\(([^,]+),(?:\\s\\up -?\d{1,2}\()?([^\)]+)\)";

        /// <summary>
        /// EQ フィールド（Word では数式フィールド）か判定します。
        /// </summary>
        public static bool IsFormula(this Word.Field field) => field.Type == Word.WdFieldType.wdFieldFormula;

        /// <summary>
        /// 組み文字のフィールドに一致させます。他のフィールドは不一致です。
        /// </summary>
        public static Match MatchTypeSetting(this Word.Field field) => field.IsFormula() ? Regex.Match(field.Code.Text, ExtractTypeSettingPattern) : Match.Empty;

        /// <summary>
        /// 囲い文字のフィールドに一致させます。他のフィールドは不一致です。
        /// </summary>
        public static Match MatchEnclosedCharactor(this Word.Field field) => field.IsFormula() ? Regex.Match(field.Code.Text, ExtractEnclosedCharactorPattern) : Match.Empty;

        /// <summary>
        /// 図の読み（代替テキスト、それが空ならタイトル）を取得します。
        /// </summary>
        public static string GetReadingText(this Word.InlineShape shape) => string.IsNullOrEmpty(shape.AlternativeText) ? shape.Title : shape.AlternativeText;

        /// <summary>
        /// 制御文字（段落記号、セルの終わり、フィールド記号など）を除きます。
        /// </summary>
        public static string RemoveControls(this string text) => new string(text.Where(c => !char.IsControl(c)).ToArray());
    }
}
