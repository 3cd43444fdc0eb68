/*
 * Backs the highlight color dialog: the constructor loads the sentence background, word
 * background, word text color and word-highlight flag from AddInPreference.CurrentUser, and Save
 * writes the same four back. Picking one of the three built-in themes copies its colors onto the
 * color properties through their setters, so the bound controls update. Edits stay in this object
 * until Save runs. The dialog calls Save in its Closing handler, so closing the window by any
 * route keeps the choices.
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.Word;
using East.WordTalker.Common;

namespace East.WordTalker.Preferences 
{
    /// <summary>
    /// ハイライトの色のダイアログ VM
    /// </summary>
    internal class HighlightColorDialogViewModel : BaseViewModel
    {
        /// <summary>
        /// ConstructorOverload
        /// </summary>
        public HighlightColorDialogViewModel() 
        {
            // Both background item lists refer to the one HighlightColors.All list rather than to
            // separate copies.
            SentenceBgItems = HighlightColors.All;
            // The stored colors are taken as they are, with no check that they appear in the item
            // lists.
            SentenceBg = AddInPreference.CurrentUser.HighlightColor; // V0.5
            WordBgItems = HighlightColors.All;
            WordBg = AddInPreference.CurrentUser.HighlightWordColor;
            WordFgItems = TextColors.All;
            WordFg = AddInPreference.CurrentUser.HighlightTextColor;
            WordHighlight = AddInPreference.CurrentUser.WordHighlight;

            // テーマ色をセットする
            ThemeItems = new List<ColorTheme>(){
                new ColorTheme() { SentenceBg = HighlightColors.Yellow, WordBg = HighlightColors.LightGreen, WordFg = TextColors.Black },
                new ColorTheme() { SentenceBg = HighlightColors.LightBlue, WordBg = HighlightColors.Orange, WordFg = TextColors.Black },
                new ColorTheme() { SentenceBg = HighlightColors.LightGray, WordBg = HighlightColors.DarkGray, WordFg = TextColors.White }
            };

        }

        /// <summary>
        ///  文の背景、ハイライト色
        /// </summary>
        public List<WdColor> SentenceBgItems { get; set; }
        private WdColor sentenceBg;
        public WdColor SentenceBg
        {
            get { return sentenceBg; }
            set
            {
                // The notification passes the property name as a literal string, so renaming the
                // property means changing this string too.
                if (sentenceBg != value)
                {
                    sentenceBg = value;
                    NotifyPropertyChanged("SentenceBg");
                }
            }
        }

        /// <summary>
        /// 単語の背景、ハイライト色
        /// </summary>
        public List<WdColor> WordBgItems { get; set; }
        private WdColor wordBg;
        public WdColor WordBg
        {
            get { return wordBg; }
            set
            {
                if (wordBg != value)
                {
                    wordBg = value;
                    NotifyPropertyChanged("WordBg");
                }
            }
        }

        /// <summary>
        /// 単語の文字の色、ハイライト色
        /// </summary>
        public List<WdColor> WordFgItems { get; set; }
        private WdColor wordFg;
        public WdColor WordFg
        {
            get { return wordFg; }
            set
            {
                if (wordFg != value)
                {
                    wordFg = value;
                    NotifyPropertyChanged("WordFg");
                }
            }
        }

        /// <summary>
        /// テーマ色
        /// </summary>
        public List<ColorTheme> ThemeItems { get; set; }
        /// <summary>
        /// Starts null, so no theme is applied at construction and the loaded colors stay until a
        /// theme is picked.
        /// </summary>
        private ColorTheme selectedTheme;
        public ColorTheme SelectedTheme
        {
            get { return selectedTheme; }
            set
            {
                // Null selections are ignored, and picking the theme that is already selected does
                // nothing even if the colors were edited since.
                if (selectedTheme != value && value != null)
                {
                    selectedTheme = value;
                    SetColorTheme(value);
                }
            }
        }

        /// <summary>
        /// 単語のハイライト（V0.5 プリファレンス（）
        /// </summary> 
        public bool WordHighlight { get; set; }

        /// <summary>
        /// ハイライト色設定を保存する
        /// </summary>
        public void Save()
        {
            // Each line mirrors a load in the constructor; a new setting in this dialog needs both
            // a load and a store.
            AddInPreference.CurrentUser.HighlightColor = SentenceBg; // V0.5 パッチ64
            AddInPreference.CurrentUser.HighlightWordColor = WordBg;
            AddInPreference.CurrentUser.HighlightTextColor = WordFg;
            AddInPreference.CurrentUser.WordHighlight = WordHighlight;
        }

        /// <summary>
        /// テーマカラーをセットする
        /// </summary>
        /// <param name="theme"></param>
        private void SetColorTheme(ColorTheme theme)
        {
            SentenceBg = theme.SentenceBg;
            WordBg = theme.WordBg;
            WordFg = theme.WordFg;
        }
    }

    /// <summary>
    /// テーマ色
    /// </summary>
    internal class ColorTheme
    {
        // テーマ色にセットしたい色を記述してください。
        // V0.5 パッチ64
        public WdColor SentenceBg { get; set; }
        /// <summary>
        /// ColorTheme does not override Equals, so the check in SelectedTheme compares references;
        /// two themes with the same colors still count as different.
        /// </summary>
        public WdColor WordBg { get; set; }
        public WdColor WordFg { get; set; }
    }
}
