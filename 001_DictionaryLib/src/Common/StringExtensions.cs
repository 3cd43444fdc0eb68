/*
 * String helpers for whitespace normalization, hiragana conversion and common-suffix length.
 */
using System;
using System.Linq;
using Microsoft.VisualBasic;

namespace DictionaryLib.Common
{
    /// <summary>
    /// 文字列拡張
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// 空白文字を全部全角空白に変換する
        /// trimだと全角半角関係なく両端の空白が消える
        /// これをtrim後に呼ぶと全角空白だけを欠陥できる
        /// </summary>
        public static string ReplaceWhiteSpace(this string text) {
            return string.Join("", text.Select(ch => char.IsWhiteSpace(ch) || char.IsControl(ch) ? '　': ch));
        }

        /// <summary>
        /// ひらがなに変換する
        /// </summary>
        public static string ToHiragana(this string self)
        {
            // Uses the Visual Basic conversion with an explicit locale ID so that katakana is
            // mapped to hiragana.
            return Strings.StrConv(self, VbStrConv.Hiragana, 0x411);
        }

        /// <summary>
        /// 文字列の後方末尾からみて何文字分一致するかを算出
        /// </summary>
        public static int CountEnds(this string self, string str)
        {
            var selfReversed = self.Reverse().ToArray();
            var strReversed = str.Reverse().ToArray();

            int ret = 0;
            int maxCount = Math.Min(selfReversed.Length, strReversed.Length);
            // Compares UTF-16 units from the end and stops at the shorter length; 食べる and 走る share
            // only る, so the result is 1.
            for (; ret < maxCount && selfReversed[ret] == strReversed[ret]; ret++) { }

            return ret;
        }

    }
}
