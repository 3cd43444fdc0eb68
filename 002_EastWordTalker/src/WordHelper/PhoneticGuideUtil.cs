using System;
using System.Text.RegularExpressions;
using Word = Microsoft.Office.Interop.Word;

namespace East.WordTalker.WordHelper
{
    static class PhoneticGuideUtil
    {
        /// <summary>
        /// Group 2 holds the ruby text inside the up-shift parentheses and group 3 the base text;
        /// the shift size is one or two digits.
        /// </summary>
        public const string ExtractPhoneticGuidePattern = @"(\\o\\ad\(\\s\\up \d{1,2}\()([^\)]+)\),(.+)\)";

        public static Match MatchPhoneticGuide(this Word.Field field)
        {
            // Ruby is stored as an EQ field, which Word reports as a formula field; other field
            // types return an unsuccessful match.
            if (field.Type != Word.WdFieldType.wdFieldFormula) return Match.Empty;

            return Regex.Match(field.Code.Text, ExtractPhoneticGuidePattern);
        }
    }
}
