/*
 * Supplies Word's ribbon with its custom UI and answers the callbacks that UI makes. GetCustomUI
 * returns markup read from an embedded resource, and Ribbon_Load keeps the IRibbonUI handle that
 * every later refresh goes through. From then on the ribbon asks for enabled, visible, pressed,
 * label, image and item data, most of which is read from Preferences.AddInPreference.CurrentUser.
 * Button actions are either passed to Globals.ThisAddIn or written straight into those
 * preferences, and the affected controls are then invalidated so Word calls the getters again.
 * Drop-downs and galleries are backed by lists held here, whose positions turn the ribbon's item
 * index back into a value, and bitmaps reach Office through the nested PictureConverter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Office = Microsoft.Office.Core;
using Word = Microsoft.Office.Interop.Word;
namespace East.WordTalker
{
    /// <summary>
    /// Office finds and calls the ribbon callbacks through COM late binding, so the class has to be
    /// visible to COM for any of the methods below to be reached.
    /// </summary>
    [ComVisible(true)]
    public class AddInRibbon : Office.IRibbonExtensibility
    {
        /// <summary>
        /// Stays null until Ribbon_Load runs, and every Invalidate and InvalidateControl call below
        /// dereferences it, so those calls depend on the ribbon having been loaded first.
        /// </summary>
        private Office.IRibbonUI ribbon;
        /// <summary>
        /// The stored enable flag, which is read through ControlEnabled so that the license status
        /// can override it.
        /// </summary>
        private bool controlEnabled;
        /// <summary>
        /// Read only by readSelectionButton_getEnabled, together with ControlEnabled.
        /// </summary>
        private bool readSelectionEnabled;
        /// <summary>
        /// Filled once in the constructor in descending order and shared by the Japanese and
        /// English volume drop-downs. A drop-down's item index is a position in this list.
        /// </summary>
        private List<int> volumeItems = new List<int>();
        /// <summary>
        /// Filled once in the constructor in descending order and shared by the Japanese and
        /// English rate drop-downs, in the same way as volumeItems.
        /// </summary>
        private List<int> rateItems = new List<int>();
        /// <summary>
        /// Each entry pairs the swatch bitmap shown in the sentence highlight gallery with the Word
        /// color stored in the preference. Array order is gallery order, and lookups match the
        /// preference against Item2.
        /// </summary>
        private readonly Tuple<Bitmap, Word.WdColor>[] highlightSentenceColorItems = new Tuple<Bitmap, Word.WdColor>[] 
        {
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightOrange, Preferences.HighlightColors.Orange),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightYellow, Preferences.HighlightColors.Yellow),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightGreen, Preferences.HighlightColors.Green),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightLightGreen, Preferences.HighlightColors.LightGreen),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightBlue, Preferences.HighlightColors.Blue),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightLightBlue, Preferences.HighlightColors.LightBlue),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightPink, Preferences.HighlightColors.Pink),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightDarkGray, Preferences.HighlightColors.DarkGray),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightLightGray, Preferences.HighlightColors.LightGray),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightWhite, Preferences.HighlightColors.White)
        };
        /// <summary>
        /// Holds the same pairs as the sentence list but backs the separate word highlight gallery,
        /// whose selection is read from and written to HighlightWordColor.
        /// </summary>
        private readonly Tuple<Bitmap, Word.WdColor>[] highlightWordColorItems = new Tuple<Bitmap, Word.WdColor>[] 
        {
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightOrange, Preferences.HighlightColors.Orange),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightYellow, Preferences.HighlightColors.Yellow),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightGreen, Preferences.HighlightColors.Green),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightLightGreen, Preferences.HighlightColors.LightGreen),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightBlue, Preferences.HighlightColors.Blue),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightLightBlue, Preferences.HighlightColors.LightBlue),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightPink, Preferences.HighlightColors.Pink),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightDarkGray, Preferences.HighlightColors.DarkGray),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightLightGray, Preferences.HighlightColors.LightGray),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.highlightWhite, Preferences.HighlightColors.White)
        };
        /// <summary>
        /// Holds nine swatch and Word color pairs for the color of highlighted text, matched
        /// against HighlightTextColor.
        /// </summary>
        private readonly Tuple<Bitmap, Word.WdColor>[] highlightTextColorItems = new Tuple<Bitmap, Word.WdColor>[]
        {
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.fontWhite, Preferences.TextColors.White),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.fontBlack, Preferences.TextColors.Black),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.fontGray, Preferences.TextColors.Gray),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.fontNavi, Preferences.TextColors.Navi),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.fontOrange, Preferences.TextColors.Orange),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.fontYellow, Preferences.TextColors.Yellow),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.fontPurple, Preferences.TextColors.Purple),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.fontBlue, Preferences.TextColors.Blue),
            new Tuple<Bitmap, Word.WdColor>(Properties.Resources.fontRed, Preferences.TextColors.Red)
        };
        /// <summary>
        /// Item2 is a System.Drawing.Color that is handed to ChangePageBackColor when an item is
        /// chosen. Nothing in this class stores it or reads it back.
        /// </summary>
        private readonly Tuple<Bitmap, Color>[] pageBackColorItems = new Tuple<Bitmap, Color>[]
        {
            new Tuple<Bitmap, Color>(Properties.Resources.backgroundWhite, Color.FromArgb(255, 255, 255)),
            new Tuple<Bitmap, Color>(Properties.Resources.backgroundBlack, Color.FromArgb(0, 0, 0)),
            new Tuple<Bitmap, Color>(Properties.Resources.backgroundGray, Color.FromArgb(216, 216, 216)),
            new Tuple<Bitmap, Color>(Properties.Resources.backgroundCreamYellow, Color.FromArgb(255, 249, 209)),
            new Tuple<Bitmap, Color>(Properties.Resources.backgroundRed, Color.FromArgb(255, 222, 222)),
            new Tuple<Bitmap, Color>(Properties.Resources.backgroundBlue, Color.FromArgb(222, 248, 255)),
            new Tuple<Bitmap, Color>(Properties.Resources.backgroundPurple, Color.FromArgb(241, 234, 255)),
            new Tuple<Bitmap, Color>(Properties.Resources.backgroundGreen, Color.FromArgb(238, 255, 237)),
            new Tuple<Bitmap, Color>(Properties.Resources.backgroundPink, Color.FromArgb(255, 237, 248)),
            new Tuple<Bitmap, Color>(Properties.Resources.backgroundBeige, Color.FromArgb(228, 216, 204)),
        };
        /// <summary>
        /// Holds page text color choices, handed to ChangePageTextColor in the same way as the
        /// background colors.
        /// </summary>
        private readonly Tuple<Bitmap, Color>[] pageTextColorItems = new Tuple<Bitmap, Color>[]
        {
            new Tuple<Bitmap, Color>(Properties.Resources.fontWhite, Color.FromArgb(255, 255, 255)),
            new Tuple<Bitmap, Color>(Properties.Resources.fontBlack, Color.FromArgb(0, 0, 0)),
            new Tuple<Bitmap, Color>(Properties.Resources.fontGray, Color.FromArgb(148, 148, 148)),
            new Tuple<Bitmap, Color>(Properties.Resources.fontNavi, Color.FromArgb(22, 54, 108)),
            new Tuple<Bitmap, Color>(Properties.Resources.fontOrange, Color.FromArgb(253, 131, 32)),
            new Tuple<Bitmap, Color>(Properties.Resources.fontYellow, Color.FromArgb(245, 253, 32)),
            new Tuple<Bitmap, Color>(Properties.Resources.fontPurple, Color.FromArgb(167, 32, 253)),
            new Tuple<Bitmap, Color>(Properties.Resources.fontBlue, Color.FromArgb(14, 157, 217)),
            new Tuple<Bitmap, Color>(Properties.Resources.fontRed, Color.FromArgb(253, 32, 32)),
        };
        #region IRibbonExtensibility の実装

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AddInRibbon()
        {
            // Logs the creation before the lists are built.
            AddInTrace.TraceInformation("リボンが作成されました。");
            // Counts down from the maximum, so index 0 is the loudest item. For example, with a
            // maximum of 100, a minimum of 0 and a step of 25 the list is 100, 75, 50, 25, 0. The
            // step has to be positive for the loop to end, and if the range is not a multiple of
            // the step the minimum itself is left out.
            for (var v = Preferences.SpeakerPreference.VolumeMax; v >= Preferences.SpeakerPreference.VolumeMin; v -= Preferences.SpeakerPreference.VolumeDelta)
            {
                this.volumeItems.Add(v);
            }
            // Builds the rate list in the same descending way, so the drop-down labels also run
            // from fastest to slowest.
            for (var r = Preferences.SpeakerPreference.RateMax; r >= Preferences.SpeakerPreference.RateMin; r -= Preferences.SpeakerPreference.RateDelta)
            {
                this.rateItems.Add(r);
            }
        }

        /// <summary>
        /// リボンを再表示し、すべてのコールバック メソッドを強制的に再取得します。
        /// </summary>
        public void Invalidate()
        {
            // Makes Word call every callback again, and it needs Ribbon_Load to have stored the
            // handle first.
            this.ribbon.Invalidate();
        }

        /// <summary>
        /// アドインの機能が使えるかを取得または設定します。
        /// </summary>
        public bool ControlEnabled
        {
            // When the license store reports Disabled this getter returns false whatever the
            // stored flag holds, so every control bound to RibbonControl_getEnabled stays disabled
            // even after ControlEnabled is set to true.
            get { return (Common.LicenseKeyStore.Status == Common.LicenseStatus.Disabled) ? false : this.controlEnabled; }
            // The ribbon is redrawn only when the value actually changes, and the whole ribbon is
            // invalidated because many controls take their enabled state from this property.
            set
            {
                if(this.controlEnabled != value)
                {
                    this.controlEnabled = value;
                    this.ribbon.Invalidate();
                }
            }
        }
        /// <summary>
        /// 選択読み上げボタンの使用状態を取得または設定します。
        /// </summary>
        public bool ReadSelectionEnabled
        {
            get { return this.readSelectionEnabled; }
            set
            {
                // Only the read-selection button takes its enabled state from this flag, so only
                // that control is refreshed.
                if (this.readSelectionEnabled != value)
                {
                    this.readSelectionEnabled = value;
                    this.ribbon.InvalidateControl("readSelectionButton");
                }
            }
        }
        /// <summary>
        /// IRibbonExtensibility.GetCustomUI
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {
            // The ribbonID argument is not used, so the same markup is returned for every ribbon
            // Word asks about. GetResourceText returns null if no embedded resource has this name.
            return GetResourceText("East.WordTalker.AddInRibbon.xml");
        }

        /// <summary>
        /// リボンが読み込まれました
        /// </summary>
        /// <param name="ribbonUI"></param>
        public void Ribbon_Load(Office.IRibbonUI ribbonUI)
        {
            AddInTrace.TraceInformation("リボンが読み込まれました。");
            // Keeps the handle that all later refreshes go through.
            this.ribbon = ribbonUI;
        }
        /// <summary>
        /// リボンにイメージを読込みます。
        /// </summary>
        /// <param name="imageName"></param>
        /// <returns></returns>
        public stdole.IPictureDisp Ribbon_loadImage(string imageName)
        {
            // The cast gives null when the named resource is missing or is not a Bitmap, and in
            // that case null is returned to the ribbon instead of a picture.
            var bitmap = Properties.Resources.ResourceManager.GetObject(imageName) as Bitmap;
            return (bitmap == null) ? null : PictureConverter.ImageToPictureDisp(bitmap);
        }
        #endregion

        #region リボンのコールバックメソッド
        /// <summary>
        /// アドインの状態変更
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public bool RibbonControl_getEnabled(IRibbonControl control)
        {
            // Shared enabled callback that ties a control to ControlEnabled, which already
            // includes the license check.
            return this.ControlEnabled;
        }
        /// <summary>
        /// 英語読み上げグループの使用状態
        /// </summary>
        public bool EnglishGroup_getEnabled(IRibbonControl control)
        {
            // The English group is usable only while the add-in is enabled and English speech is
            // switched on. useEnglishTtsToggleButton_onAction invalidates the whole ribbon so this
            // callback is asked again.
            return this.ControlEnabled && Preferences.AddInPreference.CurrentUser.UseEnglishTts;
        }
        public bool readSelectionButton_getEnabled(IRibbonControl control)
        {
            // Needs both the general enable state and the flag set through ReadSelectionEnabled.
            return this.ControlEnabled && this.readSelectionEnabled;
        }
        public bool Others_getEnabled(IRibbonControl control)
        {
            // Reads the stored field rather than ControlEnabled, so the license status does not
            // enter into this result.
            return controlEnabled;
        }
        public bool SimpleMode_getVisible(IRibbonControl control)
        {
            // The simple and full controls use opposite comparisons, so exactly one set is visible
            // for either mode. A mode value other than these two would hide both sets.
            return Preferences.AddInPreference.CurrentUser.RibbonMode 
                == Preferences.RibbonMode.Simple;
        }
        public bool FullMode_getVisible(IRibbonControl control)
        {
            return Preferences.AddInPreference.CurrentUser.RibbonMode 
                == Preferences.RibbonMode.Full;
        }
        public stdole.IPictureDisp ribbonModeButton_getImage(IRibbonControl control)
        {
            // The image shows what a click will do: "collapse" while in full mode and "expand"
            // while in simple mode.
            return this.Ribbon_loadImage(Preferences.AddInPreference.CurrentUser.RibbonMode 
                == Preferences.RibbonMode.Full ? "collapse" : "expand");
        }
        public void ribbonModeButton_onAction(IRibbonControl control)
        {
            // Flips the mode and also sets the Japanese speaker back to 1. The whole ribbon is
            // then invalidated because the visibility of both control sets and the speaker
            // controls change together.
            Preferences.AddInPreference.CurrentUser.RibbonMode = (Preferences.AddInPreference.CurrentUser.RibbonMode
                == Preferences.RibbonMode.Full ? Preferences.RibbonMode.Simple : Preferences.RibbonMode.Full);
            Preferences.AddInPreference.CurrentUser.Speaker = 1;
            this.ribbon.Invalidate();
        }
        public void bookshelfButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.ToggleBookshelfPane();
        }

        /// <summary>
        /// Like the other plain button handlers here, this only forwards to ThisAddIn and does not
        /// invalidate any ribbon control.
        /// </summary>
        public void startButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.StartReading();
        }
        public void stopButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.StopReading();
        }
        public void readSentenceButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.ReadSentence();
        }
        public void backwardButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.ReadBackward();
        }
        public void forwardButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.ReadForward();
        }
        public void readSelectionButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.ReadSelection();
        }
        public void highlightPreferenceButton_onAction(IRibbonControl control)
        {
            // Unlike highlightGroupLauncherButton_onAction, this handler neither looks at the
            // result nor refreshes any gallery.
            Globals.ThisAddIn.ConfigureHighlightColor();
        }
        /// <summary>
        /// 音声切替メニューの画像
        /// </summary>
        public stdole.IPictureDisp speakerMenu_getImage(IRibbonControl control)
        {
            // Any speaker value other than 1 shows the "speaker2" image.
            return Ribbon_loadImage(Preferences.AddInPreference.CurrentUser.Speaker == 1 ? "speaker1" : "speaker2");
        }
        /// <summary>
        ///  音声切替メニューのラベル
        /// </summary>
        public string speakerMenu_getLabel(IRibbonControl control)
        {
            // Uses the same mapping as the image, so the label and picture always agree.
            return Preferences.AddInPreference.CurrentUser.Speaker == 1 ? "音声１" : "音声２";
        }
        public bool speaker1ToggleButton_getPressed(IRibbonControl control)
        {
            return Preferences.AddInPreference.CurrentUser.Speaker == 1;
        }
        public void speaker1ToggleButton_onAction(IRibbonControl control, bool pressed)
        {
            // The pressed argument is ignored, so clicking an already pressed button still leaves
            // speaker 1 chosen. The menu, both toggle buttons and both drop-downs are refreshed,
            // which shows exactly one toggle as pressed and recomputes each drop-down's selection
            // from ActiveSpeaker.
            Preferences.AddInPreference.CurrentUser.Speaker = 1;
            this.ribbon.InvalidateControl("speakerMenu");
            this.ribbon.InvalidateControl("speaker1ToggleButton");
            this.ribbon.InvalidateControl("speaker2ToggleButton");
            this.ribbon.InvalidateControl("rateDropDown");
            this.ribbon.InvalidateControl("volumeDropDown");
        }
        public bool speaker2ToggleButton_getPressed(IRibbonControl control)
        {
            return Preferences.AddInPreference.CurrentUser.Speaker == 2;
        }
        public void speaker2ToggleButton_onAction(IRibbonControl control, bool pressed)
        {
            // Mirrors the speaker 1 handler with the value 2 and refreshes the same controls.
            Preferences.AddInPreference.CurrentUser.Speaker = 2;
            this.ribbon.InvalidateControl("speakerMenu");
            this.ribbon.InvalidateControl("speaker1ToggleButton");
            this.ribbon.InvalidateControl("speaker2ToggleButton");
            this.ribbon.InvalidateControl("rateDropDown");
            this.ribbon.InvalidateControl("volumeDropDown");
        }
        public void volumeUpButton_onAction(IRibbonControl control)
        {
            // The add-in changes the volume itself, and the drop-down is refreshed afterward so
            // its selected index follows the new value.
            Globals.ThisAddIn.VolumeUp();
            this.ribbon.InvalidateControl("volumeDropDown");
        }
        public void volumeDownButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.VolumeDown();
            this.ribbon.InvalidateControl("volumeDropDown");
        }
        public int volumeDropDown_getItemCount(IRibbonControl control)
        {
            // The item count and labels both come from volumeItems, so every index Office passes
            // back falls within that list.
            return this.volumeItems.Count;
        }
        public string volumeDropDown_getItemLabel(IRibbonControl control, int index)
        {
            return this.volumeItems[index].ToString();
        }
        public int volumeDropDown_getSelectedItemIndex(IRibbonControl control)
        {
            // Looks for an exact match in the list. A volume that is not on the list's steps gives
            // -1, and the drop-down then shows no selection.
            return this.volumeItems.FindIndex(e => e == Preferences.AddInPreference.CurrentUser.ActiveSpeaker.Volume);
        }
        public void volumeDropDown_onAction(IRibbonControl control, string itemId, int index)
        {
            // Turns the chosen index back into a value using the same list that produced the
            // labels, so the spoken value matches the label shown.
            Globals.ThisAddIn.ChangeVolume(this.volumeItems[index]);
        }
        public void rateUpButton_onAction(IRibbonControl control)
        {
            // The rate drop-down is refreshed after the add-in steps the rate, so its selection
            // follows the change.
            Globals.ThisAddIn.RateUp();
            this.ribbon.InvalidateControl("rateDropDown");
        }
        public void rateDownButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.RateDown();
            this.ribbon.InvalidateControl("rateDropDown");
        }
        public int rateDropDown_getItemCount(IRibbonControl control)
        {
            return this.rateItems.Count;
        }
        public string rateDropDown_getItemLabel(IRibbonControl control, int index)
        {
            return this.rateItems[index].ToString();
        }
        public int rateDropDown_getSelectedItemIndex(IRibbonControl control)
        {
            // Gives -1 when the active speaker's rate is not one of the listed steps.
            return this.rateItems.FindIndex(e => e == Preferences.AddInPreference.CurrentUser.ActiveSpeaker.Rate);
        }
        public void rateDropDown_onAction(IRibbonControl control, string itemId, int index)
        {
            // Maps the index to a rate using rateItems, in the same order as the labels.
            Globals.ThisAddIn.ChangeRate(this.rateItems[index]);
        }
        public bool spaceToggleButton_getPressed(IRibbonControl control)
        {
            return Preferences.AddInPreference.CurrentUser.ReadSpace;
        }
        public void spaceToggleButton_onAction(IRibbonControl control, bool pressed)
        {
            // The toggle state is written straight into the preference, and no refresh is needed
            // because Word already shows the new pressed state. The toggle handlers for brackets,
            // ruby, alphabet and morphological analysis work the same way.
            Preferences.AddInPreference.CurrentUser.ReadSpace = pressed;
        }
        public bool bracketsToggleButton_getPressed(IRibbonControl control)
        {
            return Preferences.AddInPreference.CurrentUser.ReadBrackets;
        }
        public void bracketsToggleButton_onAction(IRibbonControl control, bool pressed)
        {
            Preferences.AddInPreference.CurrentUser.ReadBrackets = pressed;
        }
        public bool rubyToggleButton_getPressed(IRibbonControl control)
        {
            return Preferences.AddInPreference.CurrentUser.ReadPhoneticGuide;
        }
        public void rubyToggleButton_onAction(IRibbonControl control, bool pressed)
        {
            Preferences.AddInPreference.CurrentUser.ReadPhoneticGuide = pressed;
        }
        public bool alphabetToggleButton_getPressed(IRibbonControl control)
        {
            return Preferences.AddInPreference.CurrentUser.ReadAlphabetical;
        }
        public void alphabetToggleButton_onAction(IRibbonControl control, bool pressed)
        {
            Preferences.AddInPreference.CurrentUser.ReadAlphabetical = pressed;
        }
        public bool useMorphAnalToggleButton_getPressed(IRibbonControl control)
        {
            return Preferences.AddInPreference.CurrentUser.UseMorphAnal;
        }
        public void useMorphAnalToggleButton_onAction(IRibbonControl control, bool pressed)
        {
            Preferences.AddInPreference.CurrentUser.UseMorphAnal = pressed;
        }
        public bool useEnglishTtsToggleButton_getPressed(IRibbonControl control)
        {
            return Preferences.AddInPreference.CurrentUser.UseEnglishTts;
        }
        public void useEnglishTtsToggleButton_onAction(IRibbonControl control, bool pressed)
        {
            // The whole ribbon is invalidated rather than one control because the English group's
            // enabled state, and the English speaker menu image and label, all depend on this
            // setting.
            Preferences.AddInPreference.CurrentUser.UseEnglishTts = pressed;
            this.ribbon.Invalidate();
        }
        public void readingGroupLauncherButton_onAction(IRibbonControl control)
        {
            // The ribbon is refreshed only when the configuration call returns true, so it is left
            // alone when that call reports false.
            if (Globals.ThisAddIn.ConfigureReadingPreferecne())
            {
                this.ribbon.Invalidate();
            }
        }
        /// <summary>
        /// 英音声切替メニューの画像
        /// </summary>
        public stdole.IPictureDisp englishSpeakerMenu_getImage(IRibbonControl control)
        {
            // Chooses among three images: "speaker0" while English speech is off, and otherwise
            // "speaker1" or "speaker2" by the English speaker number.
            return Ribbon_loadImage(Preferences.AddInPreference.CurrentUser.UseEnglishTts ? (Preferences.AddInPreference.CurrentUser.English.Speaker == 1 ? "speaker1" : "speaker2") : "speaker0");
        }
        /// <summary>
        ///  英音声切替メニューのラベル
        /// </summary>
        public string englishSpeakerMenu_getLabel(IRibbonControl control)
        {
            // Follows the same three-way choice as the image, with a separate label for English
            // speech being off.
            return Preferences.AddInPreference.CurrentUser.UseEnglishTts ? (Preferences.AddInPreference.CurrentUser.English.Speaker == 1 ? "英音声１" : "英音声２") : "英音声なし";
        }
        public bool englishSpeaker0ToggleButton_getPressed(IRibbonControl control)
        {
            // Shown as pressed exactly when English speech is off, so the three English toggles
            // together behave as a single choice.
            return ! Preferences.AddInPreference.CurrentUser.UseEnglishTts;
        }
        public void englishSpeaker0ToggleButton_onAction(IRibbonControl control, bool pressed)
        {
            // Ignores the pressed argument and always turns English speech off. Every English
            // speaker, rate and volume control is then refreshed so its callbacks run again
            // against the new setting.
            Preferences.AddInPreference.CurrentUser.UseEnglishTts = false;
            this.ribbon.InvalidateControl("englishSpeakerMenu");
            this.ribbon.InvalidateControl("englishSpeaker0ToggleButton");
            this.ribbon.InvalidateControl("englishSpeaker1ToggleButton");
            this.ribbon.InvalidateControl("englishSpeaker2ToggleButton");
            this.ribbon.InvalidateControl("englishRateUpButton");
            this.ribbon.InvalidateControl("englishRateDownButton");
            this.ribbon.InvalidateControl("englishRateDropDown");
            this.ribbon.InvalidateControl("englishVolumeUpButton");
            this.ribbon.InvalidateControl("englishVolumeDownButton");
            this.ribbon.InvalidateControl("englishVolumeDropDown");
        }
        public bool englishSpeaker1ToggleButton_getPressed(IRibbonControl control)
        {
            return Preferences.AddInPreference.CurrentUser.UseEnglishTts && Preferences.AddInPreference.CurrentUser.English.Speaker == 1;
        }
        public void englishSpeaker1ToggleButton_onAction(IRibbonControl control, bool pressed)
        {
            // Turns English speech on and selects English speaker 1 in one click, then refreshes
            // the same English controls as the other two toggle handlers.
            Preferences.AddInPreference.CurrentUser.UseEnglishTts = true;
            Preferences.AddInPreference.CurrentUser.English.Speaker = 1;
            this.ribbon.InvalidateControl("englishSpeakerMenu");
            this.ribbon.InvalidateControl("englishSpeaker0ToggleButton");
            this.ribbon.InvalidateControl("englishSpeaker1ToggleButton");
            this.ribbon.InvalidateControl("englishSpeaker2ToggleButton");
            this.ribbon.InvalidateControl("englishRateUpButton");
            this.ribbon.InvalidateControl("englishRateDownButton");
            this.ribbon.InvalidateControl("englishRateDropDown");
            this.ribbon.InvalidateControl("englishVolumeUpButton");
            this.ribbon.InvalidateControl("englishVolumeDownButton");
            this.ribbon.InvalidateControl("englishVolumeDropDown");
        }
        public bool englishSpeaker2ToggleButton_getPressed(IRibbonControl control)
        {
            return Preferences.AddInPreference.CurrentUser.UseEnglishTts && Preferences.AddInPreference.CurrentUser.English.Speaker == 2;
        }
        public void englishSpeaker2ToggleButton_onAction(IRibbonControl control, bool pressed)
        {
            // Turns English speech on and selects English speaker 2, then refreshes the same
            // controls as the speaker 1 handler.
            Preferences.AddInPreference.CurrentUser.UseEnglishTts = true;
            Preferences.AddInPreference.CurrentUser.English.Speaker = 2;
            this.ribbon.InvalidateControl("englishSpeakerMenu");
            this.ribbon.InvalidateControl("englishSpeaker0ToggleButton");
            this.ribbon.InvalidateControl("englishSpeaker1ToggleButton");
            this.ribbon.InvalidateControl("englishSpeaker2ToggleButton");
            this.ribbon.InvalidateControl("englishRateUpButton");
            this.ribbon.InvalidateControl("englishRateDownButton");
            this.ribbon.InvalidateControl("englishRateDropDown");
            this.ribbon.InvalidateControl("englishVolumeUpButton");
            this.ribbon.InvalidateControl("englishVolumeDownButton");
            this.ribbon.InvalidateControl("englishVolumeDropDown");
        }
        public void englishVolumeUpButton_onAction(IRibbonControl control)
        {
            // The English volume drop-down is refreshed so its selection follows the value the
            // add-in changed.
            Globals.ThisAddIn.EnglishVolumeUp();
            this.ribbon.InvalidateControl("englishVolumeDropDown");
        }
        public void englishVolumeDownButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.EnglishVolumeDown();
            this.ribbon.InvalidateControl("englishVolumeDropDown");
        }
        public int englishVolumeDropDown_getItemCount(IRibbonControl control)
        {
            // The English drop-down reuses volumeItems, so it offers the same steps as the
            // Japanese one.
            return this.volumeItems.Count;
        }
        public string englishVolumeDropDown_getItemLabel(IRibbonControl control, int index)
        {
            return this.volumeItems[index].ToString();
        }
        public int englishVolumeDropDown_getSelectedItemIndex(IRibbonControl control)
        {
            // Matches against the English active speaker and gives -1 when its volume is not one
            // of the listed steps.
            return this.volumeItems.FindIndex(e => e == Preferences.AddInPreference.CurrentUser.English.ActiveSpeaker.Volume);
        }
        public void englishVolumeDropDown_onAction(IRibbonControl control, string itemId, int index)
        {
            // Maps the index through the shared volume list and passes the value to the English
            // volume setter.
            Globals.ThisAddIn.ChangeEnglishVolume(this.volumeItems[index]);
        }
        public void englishRateUpButton_onAction(IRibbonControl control)
        {
            // The English rate drop-down is refreshed after each step so its selection follows the
            // new rate.
            Globals.ThisAddIn.EnglishRateUp();
            this.ribbon.InvalidateControl("englishRateDropDown");
        }
        public void englishRateDownButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.EnglishRateDown();
            this.ribbon.InvalidateControl("englishRateDropDown");
        }
        public int englishRateDropDown_getItemCount(IRibbonControl control)
        {
            // The English rate drop-down reuses rateItems, so its count and labels match the
            // Japanese rate drop-down.
            return this.rateItems.Count;
        }
        public string englishRateDropDown_getItemLabel(IRibbonControl control, int index)
        {
            return this.rateItems[index].ToString();
        }
        public int englishRateDropDown_getSelectedItemIndex(IRibbonControl control)
        {
            // Gives -1 when the English rate is not one of the listed steps.
            return this.rateItems.FindIndex(e => e == Preferences.AddInPreference.CurrentUser.English.ActiveSpeaker.Rate);
        }
        public void englishRateDropDown_onAction(IRibbonControl control, string itemId, int index)
        {
            // Maps the index to a rate value through the shared rate list.
            Globals.ThisAddIn.ChangeEnglishRate(this.rateItems[index]);
        }
        public bool englishBracketsToggleButton_getPressed(IRibbonControl control)
        {
            return Preferences.AddInPreference.CurrentUser.English.ReadBrackets;
        }
        public void englishBracketsToggleButton_onAction(IRibbonControl control, bool pressed)
        {
            // Writes the English bracket setting straight into the preference, with no refresh, in
            // the same way as the Japanese toggles.
            Preferences.AddInPreference.CurrentUser.English.ReadBrackets = pressed;
        }
        public void englishGroupLauncherButton_onAction(IRibbonControl control)
        {
            // The ribbon is refreshed only when the English configuration call returns true.
            if (Globals.ThisAddIn.ConfigureEnglishReadingPreferecne())
            {
                this.ribbon.Invalidate();
            }
        }
        public stdole.IPictureDisp highlightSentenceColorGallery_getImage(IRibbonControl control)
        {
            // Finds the entry whose Word color equals the stored sentence highlight color and uses
            // its swatch as the gallery button's own image.
            var item = this.highlightSentenceColorItems.FirstOrDefault(e => e.Item2 == Preferences.AddInPreference.CurrentUser.HighlightColor);
            return PictureConverter.ImageToPictureDisp(item.Item1);
        }
        public int highlightSentenceColorGallery_getItemCount(IRibbonControl control)
        {
            // The gallery's item count is the length of the array, so the indices Office passes
            // back match array positions.
            return this.highlightSentenceColorItems.Length;
        }
        public stdole.IPictureDisp highlightSentenceColorGallery_getItemImage(IRibbonControl control, int index)
        {
            // Index 0 is the first entry in the array, so the gallery shows colors in declaration
            // order.
            var image = this.highlightSentenceColorItems[index].Item1;
            return PictureConverter.ImageToPictureDisp(image);
        }
        public int highlightSentenceColorGallery_getSelectedItemIndex(IRibbonControl control)
        {
            // ToList makes FindIndex available. The result is -1 when the stored color matches
            // none of the entries.
            return this.highlightSentenceColorItems.ToList().FindIndex(e => e.Item2 == Preferences.AddInPreference.CurrentUser.HighlightColor);
        }
        public void highlightSentenceColorGallery_onAction(IRibbonControl control, string itemId, int index)
        {
            // Stores the chosen Word color and refreshes the gallery so that its getImage callback
            // shows the new swatch.
            Preferences.AddInPreference.CurrentUser.HighlightColor = this.highlightSentenceColorItems[index].Item2;
            this.ribbon.InvalidateControl("highlightSentenceColorGallery");
        }
        public stdole.IPictureDisp highlightWordColorGallery_getImage(IRibbonControl control)
        {
            // Looks up the swatch for the stored word highlight color in the word list, in the
            // same way as the sentence gallery.
            var item = this.highlightWordColorItems.FirstOrDefault(e => e.Item2 == Preferences.AddInPreference.CurrentUser.HighlightWordColor);
            return PictureConverter.ImageToPictureDisp(item.Item1);
        }
        public int highlightWordColorGallery_getItemCount(IRibbonControl control)
        {
            return this.highlightWordColorItems.Length;
        }
        public stdole.IPictureDisp highlightWordColorGallery_getItemImage(IRibbonControl control, int index)
        {
            var image = this.highlightWordColorItems[index].Item1;
            return PictureConverter.ImageToPictureDisp(image);
        }
        public int highlightWordColorGallery_getSelectedItemIndex(IRibbonControl control)
        {
            // Gives -1 when the stored word highlight color is not in the list.
            return this.highlightWordColorItems.ToList().FindIndex(e => e.Item2 == Preferences.AddInPreference.CurrentUser.HighlightWordColor);
        }
        public void highlightWordColorGallery_onAction(IRibbonControl control, string itemId, int index)
        {
            // Stores the chosen word highlight color and refreshes only this gallery.
            Preferences.AddInPreference.CurrentUser.HighlightWordColor = this.highlightWordColorItems[index].Item2;
            this.ribbon.InvalidateControl("highlightWordColorGallery");
        }
        public stdole.IPictureDisp highlightTextColorGallery_getImage(IRibbonControl control)
        {
            // Looks up the swatch for the stored highlighted text color in the text color list.
            var item = this.highlightTextColorItems.FirstOrDefault(e => e.Item2 == Preferences.AddInPreference.CurrentUser.HighlightTextColor);
            return PictureConverter.ImageToPictureDisp(item.Item1);
        }
        public int highlightTextColorGallery_getItemCount(IRibbonControl control)
        {
            return this.highlightTextColorItems.Length;
        }
        public stdole.IPictureDisp highlightTextColorGallery_getItemImage(IRibbonControl control, int index)
        {
            var image = this.highlightTextColorItems[index].Item1;
            return PictureConverter.ImageToPictureDisp(image);
        }
        public int highlightTextColorGallery_getSelectedItemIndex(IRibbonControl control)
        {
            // Gives -1 when the stored text color is not in the list.
            return this.highlightTextColorItems.ToList().FindIndex(e => e.Item2 == Preferences.AddInPreference.CurrentUser.HighlightTextColor);
        }
        public void highlightTextColorGallery_onAction(IRibbonControl control, string itemId, int index)
        {
            // Stores the chosen text color and refreshes only this gallery.
            Preferences.AddInPreference.CurrentUser.HighlightTextColor = this.highlightTextColorItems[index].Item2;
            this.ribbon.InvalidateControl("highlightTextColorGallery");
        }
        public void highlightGroupLauncherButton_onAction(IRibbonControl control)
        {
            // The three galleries are refreshed only when the color dialog returns true, because
            // that dialog may have changed any of the three preferences.
            if (Globals.ThisAddIn.ConfigureHighlightColor())
            {
                this.ribbon.InvalidateControl("highlightSentenceColorGallery");
                this.ribbon.InvalidateControl("highlightWordColorGallery");
                this.ribbon.InvalidateControl("highlightTextColorGallery");
            }
        }
        public void commentBookmarkButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.ToggleCommentBookmarkPane();
        }
        public void addCommentButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.AddComment();
        }
        public void addBookmarkButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.AddBookmark();
        }
        public void wideCharsLineButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.WideCharsLine();
        }
        public void narrowCharsLineButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.NarrowCharsLine();
        }
        public void wideLinesPageButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.WideLinesPage();
        }
        public void narrowLinesPageButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.NarrowLinesPage();
        }
        public void toggleRuledLinesButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.ToggleRuledLines();
        }
        public int pageBackColorGallery_getItemCount(IRibbonControl control)
        {
            // The count comes from the background array, so the indices the gallery reports line
            // up with its entries.
            return this.pageBackColorItems.Length;
        }
        public stdole.IPictureDisp pageBackColorGallery_getItemImage(IRibbonControl control, int index)
        {
            var image = this.pageBackColorItems[index].Item1;
            return PictureConverter.ImageToPictureDisp(image);
        }
        public void pageBackColorGallery_onAction(IRibbonControl control, string itemId, int index)
        {
            // The chosen Color is handed to the add-in. Nothing is stored in the preferences here,
            // so this gallery does not track a selection of its own.
            Globals.ThisAddIn.ChangePageBackColor(this.pageBackColorItems[index].Item2);
        }
        public int pageTextColorGallery_getItemCount(IRibbonControl control)
        {
            return this.pageTextColorItems.Length;
        }
        public stdole.IPictureDisp pageTextColorGallery_getItemImage(IRibbonControl control, int index)
        {
            var image = this.pageTextColorItems[index].Item1;
            return PictureConverter.ImageToPictureDisp(image);
        }
        public void pageTextColorGallery_onAction(IRibbonControl control, string itemId, int index)
        {
            // Passes the chosen text Color to the add-in, in the same way as the background
            // gallery.
            Globals.ThisAddIn.ChangePageTextColor(this.pageTextColorItems[index].Item2);
        }
        public void restoreButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.Restore();
        }
        public void editRubyButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.EditPhoneticGuide();
        }
        public void autoRubyButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.AutoPhoneticGuide();
        }
        public void hideRubyButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.TogglePhoneticGuide();
        }
        public void dictionaryButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.EditReadingDictionary();
        }
        public void helpButton_onAction(IRibbonControl control)
        {
            try
            {
                // Opens the help page with the shell's default handler for web addresses.
                System.Diagnostics.Process.Start("http://www.vendor.example/epub/word/help/");
            }
            catch
            {
                // 何もしない
            }
        }
        public void versionButton_onAction(IRibbonControl control)
        {
            Globals.ThisAddIn.VersionInformation();
        }
        #endregion

        #region ヘルパー
        /// <summary>
        /// テキストリソースを文字列で取得する。
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        private static string GetResourceText(string resourceName)
        {
            // Searches the resources embedded in this add-in's own assembly.
            var asm = System.Reflection.Assembly.GetExecutingAssembly();
            var resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                // The ordinal comparison ignores case, so the requested name matches however its
                // letters are cased.
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // The reader is disposed when the block ends, which also releases the resource
                    // stream.
                    using (System.IO.StreamReader resourceReader = new System.IO.StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            // Reached only when no embedded resource has the requested name, and GetCustomUI
            // passes this null on to Word.
            return null;
        }

        /// <summary>
        /// Image オブジェクトと IPictureDisp オブジェクトの間で変換を行います。
        /// </summary>
        private class PictureConverter : System.Windows.Forms.AxHost
        {
            /// <summary>
            /// The private constructor passes an empty class identifier to AxHost. The class serves
            /// as a place from which its static methods can call AxHost's protected static picture
            /// conversion helpers.
            /// </summary>
            private PictureConverter() : base(string.Empty) { }

            /// <summary>
            /// Image オブジェクトを IPictureDisp オブジェクトに変換します。
            /// </summary>
            /// <param name="image">変換する Image。</param>
            /// <returns>変換された IPictureDisp オブジェクト。</returns>
            public static stdole.IPictureDisp ImageToPictureDisp(System.Drawing.Image image)
            {
                // Wraps the image as an OLE picture, which is the form the ribbon's image
                // callbacks have to return.
                return (stdole.IPictureDisp)System.Windows.Forms.AxHost.GetIPictureDispFromPicture(image);
            }

            /// <summary>
            /// Icon オブジェクトを IPictureDisp オブジェクトに変換します。
            /// </summary>
            /// <param name="icon">変換する Icon。</param>
            /// <returns>変換された IPictureDisp オブジェクト。</returns>
            public static stdole.IPictureDisp IconToPictureDisp(System.Drawing.Icon icon)
            {
                // Icons are first turned into bitmaps and then go through the same image
                // conversion.
                return ImageToPictureDisp(icon.ToBitmap());
            }

            /// <summary>
            /// IPictureDisp オブジェクトを Image オブジェクトに変換します。
            /// </summary>
            /// <param name="picture">変換する IPictureDisp。</param>
            /// <returns>変換された Image オブジェクト。</returns>
            public static System.Drawing.Image PictureDispToImage(stdole.IPictureDisp picture)
            {
                // Converts in the opposite direction, turning an OLE picture back into a
                // System.Drawing image.
                return System.Windows.Forms.AxHost.GetPictureFromIPicture(picture);
            }
        }
        #endregion
    }
}
