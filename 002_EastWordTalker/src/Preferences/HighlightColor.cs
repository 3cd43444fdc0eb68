/*
 * Two static palettes of Word colors: HighlightColors holds the background choices for sentence
 * and word highlighting, and TextColors holds the text color choices for the highlighted word.
 * Each All list gathers its fields in a fixed order. The highlight color dialog's view model
 * offers these lists as its items and builds its themes from the fields.
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.Word;

namespace East.WordTalker.Preferences
{
    /// <summary>
    /// ハイライト色のリスト
    /// </summary>
    internal class HighlightColors
    {
        public static WdColor Orange = (WdColor)7182057;
        public static WdColor Yellow = (WdColor)5767165;
        public static WdColor Green = (WdColor)9502597;
        public static WdColor LightGreen = (WdColor)8715190;
        public static WdColor Blue = (WdColor)16760962;
        public static WdColor LightBlue = (WdColor)15923107;
        public static WdColor Pink = (WdColor)14917887;
        public static WdColor DarkGray = (WdColor)5526612;
        public static WdColor LightGray = (WdColor)9803157;
        public static WdColor White = WdColor.wdColorWhite;
        /// <summary>
        /// WdColor is an enum, so All holds copies of the field values taken at type
        /// initialization; reassigning a field later leaves All unchanged.
        /// </summary>
        public static List<WdColor> All = new List<WdColor>(){
            Orange, Yellow, Green, LightGreen,
            Blue, LightBlue, Pink, DarkGray, LightGray, White
        };
    }

    /// <summary>
    /// ハイライト色のリスト
    /// </summary>
    internal class TextColors
    {
        public static WdColor White = WdColor.wdColorWhite;
        public static WdColor Black = WdColor.wdColorBlack;
        public static WdColor Gray = (WdColor)9737364; // V0.5 パッチ64
        public static WdColor Navi = (WdColor)7091734;
        public static WdColor Orange = (WdColor)2130941;
        public static WdColor Yellow = (WdColor)2162165;
        public static WdColor Purple = (WdColor)16588967;
        public static WdColor Blue = (WdColor)14261518;
        public static WdColor Red = (WdColor)2105597;
        public static List<WdColor> All = new List<WdColor>(){
            White, Black, Gray, Navi, Orange, Yellow, Purple, Blue, Red
        };
    }
}
