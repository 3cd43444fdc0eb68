/*
 * Takes a Word field's type, its code text and its result text once, in the constructor, and keeps
 * them in get-only properties.
 */
using Word = Microsoft.Office.Interop.Word;

namespace East.WordTalker.WordHelper
{
    /// <summary>
    /// フィールドの種類、コード、結果（トレース用）です。
    /// </summary>
    class WordField
    {
        public WordField(Word.Field field)
        {
            this.Type = field.Type;
            this.Code = field.Code.Text;
            this.Result = field.Result.Text;
        }

        public Word.WdFieldType Type { get; }
        public string Code { get; }
        public string Result { get; }
    }
}
