/*
 * Drives the whole add-in the way Word would: each test makes a fresh Word application, a
 * ThisAddIn with an empty task pane collection, and a ribbon host over the add-in's ribbon object,
 * then starts the add-in. The user's registry subtree is recorded and wiped first so every test
 * runs as a new user, and Dispose stops any reading, restores the console and writes the recorded
 * values back. Console output goes to a synchronized writer, and assertions read the "[speech]",
 * "[word]" and "[ribbon]" lines it collects. Reading runs on another thread, so tests poll with
 * SpinUntil before checking.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using DictionaryLib.Dictionary;
using East.WordTalker.Common;
using East.WordTalker.Pane;
using East.WordTalker.Preferences;
using East.WordTalker.WordHelper;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools;
using Microsoft.Win32;
using Xunit;

namespace East.WordTalker.Tests
{
	/// <summary>These tests share the console and the user's registry, so they run alone.</summary>
	[CollectionDefinition(nameof(AddInTests), DisableParallelization = true)]
	public class AddInCollection { }

	/// <summary>
	/// The add-in as the host joins it: ThisAddIn started in the stand-in Word with its ribbon host, on a new user's
	/// settings (the user's registry is put back afterwards). What is heard and shown is read from the stand-ins' lines.
	/// </summary>
	[Collection(nameof(AddInTests))]
	public class AddInTests : IDisposable
	{
		const string Key = @"Software\East\WordTalker";
		/// <summary>
		/// Each value under the add-in key as subkey path, value name, value and kind, so Dispose
		/// can recreate it with the same registry kind.
		/// </summary>
		readonly List<Tuple<string, string, object, RegistryValueKind>> saved = new List<Tuple<string, string, object, RegistryValueKind>>();
		readonly StringWriter output = new StringWriter();
		/// <summary>
		/// console keeps the original Console.Out for Dispose; writer is the synchronized wrapper,
		/// and its lock is also taken when output is read or cleared.
		/// </summary>
		readonly TextWriter writer, console = Console.Out;
		/// <summary>
		/// One temp text file per test instance, rewritten by Open and deleted in Dispose.
		/// </summary>
		readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
		readonly Application word = new Application();
		readonly ThisAddIn addIn;
		readonly RibbonHost ribbon;

		public AddInTests()
		{
			// Save has to run before the delete or the user's settings would be lost; the delete
			// makes preferences start from defaults, which the licence test relies on when it
			// expects InitialSetup.
			Save(Key);
			Registry.CurrentUser.DeleteSubKeyTree(Key, false);
			// Output is redirected before the add-in is made so that lines written during ribbon
			// load and startup are captured as well.
			Console.SetOut(writer = TextWriter.Synchronized(output));
			addIn = new ThisAddIn(word, new CustomTaskPaneCollection());
			ribbon = new RibbonHost(addIn.CreateRibbonExtensibilityObject());
			ribbon.Load();
			addIn.Startup();
		}

		public void Dispose()
		{
			// Reading is stopped first so that no speaking thread is still writing to the captured
			// console after it is swapped back.
			addIn.StopReading();
			Console.SetOut(console);
			// The tree is deleted again so values the test wrote don't mix with the restored ones;
			// CreateSubKey recreates each recorded subkey before its value is set.
			Registry.CurrentUser.DeleteSubKeyTree(Key, false);
			foreach (var v in saved)
			{
				using (var k = Registry.CurrentUser.CreateSubKey(v.Item1)) k.SetValue(v.Item2, v.Item3, v.Item4);
			}
			// The licence store is refreshed after the restore so it reflects the user's own
			// values again.
			LicenseKeyStore.Refresh();
			File.Delete(path);
		}

		/// <summary>
		/// Walks the key and its subkeys depth first; a missing key records nothing, so Dispose
		/// then only deletes.
		/// </summary>
		void Save(string key)
		{
			using (var k = Registry.CurrentUser.OpenSubKey(key))
			{
				if (k == null) return;
				foreach (var n in k.GetValueNames()) saved.Add(Tuple.Create(key, n, k.GetValue(n), k.GetValueKind(n)));
				foreach (var s in k.GetSubKeyNames()) Save(key + "\\" + s);
			}
		}

		Document Open(string text)
		{
			File.WriteAllText(path, text);
			return word.Documents.Open(path);
		}

		void Click(string id, string argument = null) => Assert.True(ribbon.Execute(id, argument), id);

		string[] Lines(string prefix)
		{
			// Output is split on '\n' and a trailing '\r' trimmed, so lines match whichever
			// newline was written; the lock keeps a speaking thread from writing mid-read.
			lock (writer) return output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith(prefix)).ToArray();
		}

		void Clear()
		{
			// After a clear, a later Spoken(n) counts only the lines from the next action.
			lock (writer) output.GetStringBuilder().Clear();
		}

		/// <summary>Waits for that many prompts, lets the reading end and returns the "[speech]" lines.</summary>
		string[] Spoken(int prompts)
		{
			// Waits up to ten seconds for at least that many speech lines, then stops reading so
			// no later line arrives before they are returned.
			Assert.True(SpinWait.SpinUntil(() => Lines("[speech]").Length >= prompts, 10000));
			addIn.StopReading();
			return Lines("[speech]");
		}

		/// <summary>
		/// A speech line reads "[speech] Voice (volume v, rate r): text", so the spoken text starts
		/// after the first "): "; for example "[speech] Japanese Voice (volume 100, rate 0): 声です。"
		/// gives "声です。".
		/// </summary>
		static string Heard(string line) => line.Substring(line.IndexOf("): ") + 3);

		/// <summary>A colour as the Word stand-in prints it.</summary>
		static string Hex(WdColor color) => $"#{(int)color & 255:X2}{(int)color >> 8 & 255:X2}{(int)color >> 16 & 255:X2}";

		/// <summary>
		/// Once a read ends, the whole document must be back to automatic shading and font colour.
		/// </summary>
		static void AssertFormatPutBack(Document doc)
		{
			Assert.Equal(WdColor.wdColorAutomatic, doc.Content.Shading.BackgroundPatternColor);
			Assert.Equal(WdColor.wdColorAutomatic, doc.Content.Font.Color);
		}

		/// <summary>
		/// Each field's phonetic guide match becomes "base:reading" from groups 3 and 2, in field
		/// order.
		/// </summary>
		static string[] Guides(Document doc) =>
			doc.Content.Fields.Cast<Field>().Select(f => f.MatchPhoneticGuide()).Select(m => m.Groups[3].Value + ":" + m.Groups[2].Value).ToArray();

		[Fact]
		public void StartReading_ReadsOnFromTheCursorSentenceWithHighlightsPutBack()
		{
			var doc = Open("一文目です。二文目です。\n三文目です。");
			// Position 8 is inside the second sentence, whose characters sit at 6 to 11, so
			// reading starts there and skips the first.
			word.Selection.SetRange(8, 8);
			Click("startButton");

			Assert.Equal(new[] { "二文目です。", "三文目です。" }, Spoken(2).Select(Heard));
			var shown = Lines("[word]");
			// Sentence shading runs 6 to 13, six characters plus the paragraph mark at 12; the
			// word shading and black text cover only 二 at 6.
			Assert.Contains($"[word] shading 6-13 {Hex(HighlightColors.Yellow)}: \"二文目です。¶\"", shown);
			Assert.Contains($"[word] shading 6-7 {Hex(HighlightColors.Orange)}: \"二\"", shown);
			Assert.Contains("[word] font color 6-7 #000000: \"二\"", shown);
			// The cursor is left at 13, the start of the third sentence.
			Assert.Contains("[word] selection 13-13: \"\"", shown);
			AssertFormatPutBack(doc);
		}

		[Fact]
		public void StopReading_EndsTheSentenceMidwayAndPutsTheHighlightBack()
		{
			// One 100-character sentence keeps the reader busy long enough to stop it midway;
			// shading at 2-3 shows the third character is being spoken.
			var doc = Open(string.Concat(Enumerable.Repeat("一二三四五六七八九十", 10)) + "。次の文。");
			Click("startButton");
			Assert.True(SpinWait.SpinUntil(() => Lines("[word] shading 2-3").Length > 0, 10000));
			Click("stopButton");

			// Gives the reading thread time to finish cancelling before the format is checked.
			Thread.Sleep(200);
			// Only one speech line is written, ending in "[cancelled]", so the next sentence never
			// starts.
			Assert.EndsWith("[cancelled]", Lines("[speech]").Single());
			AssertFormatPutBack(doc);
		}

		[Fact]
		public void ReadSentenceAndSelection_ReadOnlyTheCursorSentenceOrTheSelectedText()
		{
			Open("一文目です。二文目です。三文目です。");
			// With a collapsed cursor the selection button is disabled, so Execute returns false.
			Assert.False(ribbon.Execute("readSelectionButton"));
			word.Selection.SetRange(8, 8);
			Click("readSentenceButton");
			Assert.Equal("二文目です。", Heard(Spoken(1).Single()));

			Clear();
			// 13 to 15 covers 文目 in the third sentence, which starts at 12; the selection is left
			// as it was after reading.
			word.Selection.SetRange(13, 15);
			Click("readSelectionButton");
			Assert.Equal("文目", Heard(Spoken(1).Single()));
			Assert.Equal(new[] { 13, 15 }, new[] { word.Selection.Start, word.Selection.End });
		}

		[Fact]
		public void ForwardAndBackward_MoveTheCursorAndReadOnWhileReading()
		{
			// The first sentence is 21 characters, so forward moves the cursor to 21, the start of
			// 二文目です。; two steps back return to 0, and none of this speaks while not reading.
			var doc = Open("一二三四五六七八九十一二三四五六七八九十。二文目です。三文目です。");
			Click("forwardButton");
			Assert.Equal(21, word.Selection.Start);
			Click("backwardButton");
			Click("backwardButton");
			Assert.Equal(0, word.Selection.Start);
			Assert.Empty(Lines("[speech]"));

			Click("startButton");
			Assert.True(SpinWait.SpinUntil(() => Lines("[word] shading 1-2").Length > 0, 10000));
			// Forward while reading cancels the current sentence, which is the first speech line,
			// and reading goes on from the next two sentences.
			Click("forwardButton");
			var spoken = Spoken(3);
			Assert.EndsWith("[cancelled]", spoken[0]);
			Assert.Equal(new[] { "二文目です。", "三文目です。" }, spoken.Skip(1).Select(Heard));
			AssertFormatPutBack(doc);
		}

		[Fact]
		public void VoiceVolumeAndRate_ChosenOnTheRibbonAreSpoken()
		{
			Open("声です。");
			// Drop-down arguments are item indices: volume index 5 then one step up gives index 4,
			// shown as 60, and rate index 8 then one step down gives rate 1.
			Click("volumeDropDown", "5");
			Click("volumeUpButton");
			Click("rateDropDown", "8");
			Click("rateDownButton");
			Click("readSentenceButton");
			Assert.StartsWith("[speech] Japanese Voice (volume 60, rate 1): ", Spoken(1).Single());
			Assert.Contains(Lines("[ribbon] volumeDropDown"), l => l.Contains("selected=4 (60)"));

			Clear();
			// The second speaker keeps its own volume and rate: one step down gives 90 at rate 0,
			// so the first speaker's 60 and 1 did not carry over.
			Click("speaker2ToggleButton", "true");
			Click("volumeDownButton");
			Click("readSentenceButton");
			Assert.StartsWith("[speech] Japanese Voice (volume 90, rate 0): ", Spoken(1).Single());
			Assert.Contains("[ribbon] speakerMenu: label=音声２, enabled=True", Lines("[ribbon]"));
		}

		[Fact]
		public void EnglishVoice_ReadsEnglishWithItsOwnVolumeAndRate()
		{
			Open("This is English.");
			// The English volume buttons are disabled at first, and English text is still read
			// with the Japanese voice.
			Click("ribbonModeButton");
			Assert.False(ribbon.Execute("englishVolumeUpButton"));
			Click("readSentenceButton");
			Assert.StartsWith("[speech] Japanese Voice", Spoken(1).Single());

			Clear();
			// After choosing the second English speaker, English text goes to the English voice
			// with its own settings, volume 70 and rate 4 after these steps.
			Click("englishSpeaker2ToggleButton", "true");
			Click("englishVolumeDropDown", "2");
			Click("englishVolumeDownButton");
			Click("englishRateDropDown", "7");
			Click("englishRateUpButton");
			Click("readSentenceButton");
			Assert.Equal("[speech] English Voice (volume 70, rate 4): This is English.", Spoken(1).Single());
		}

		[Theory]
		[InlineData(null, "spaceToggleButton", "春　夏。", "Japanese Voice (volume 100, rate 0): 春スペース夏。")]
		[InlineData(null, "bracketsToggleButton", "「春」。", "Japanese Voice (volume 100, rate 0): かっこ春かっことじ。")]
		[InlineData(null, "alphabetToggleButton", "ＡＢの本。", "Japanese Voice (volume 100, rate 0): エー ビーの本。")]
		[InlineData(null, "useEnglishTtsToggleButton", "Spring.", "English Voice (volume 100, rate 0): Spring.")]
		[InlineData("useEnglishTtsToggleButton", "englishBracketsToggleButton", "(Spring)", "English Voice (volume 100, rate 0): open bracketSpringclose bracket")]
		public void ReadingToggles_OnTheRibbonChangeWhatIsSpoken(string first, string toggle, string text, string expected)
		{
			// Each case reads once, turns a toggle on and reads again; the second line must match
			// the expected text and differ from the first.
			Open(text);
			Click("ribbonModeButton");
			if (first != null) Click(first, "true");
			Click("readSentenceButton");
			var before = Spoken(1).Single();
			Click(toggle, "true");
			Click("readSentenceButton");
			// Output is not cleared between the reads, so this waits for both lines and takes the
			// last.
			var after = Spoken(2).Last();
			Assert.Equal("[speech] " + expected, after);
			Assert.NotEqual(before, after);
		}

		[Fact]
		public void UseMorphAnal_ReadsTheWordsOfTheSavedAndExportedReadingDictionary()
		{
			// Both the saved word list and its exported .dic file are overwritten below, so their
			// bytes are kept and the finally block restores each or deletes one that did not
			// exist.
			string path = AppPath.UserDictionaryPath, dic = Path.ChangeExtension(path, ".dic");
			var files = new[] { path, dic };
			var saved = files.Select(f => File.Exists(f) ? File.ReadAllBytes(f) : null).ToArray();
			try
			{
				// What the dictionary dialog's OK does: the words are saved, then exported for MeCab.
				var user = new UserDictionary(path, Encoding.GetEncoding(932));
				user.WordList.Clear();
				user.WordList.Add(new WordInfo
				{
					Id = Guid.NewGuid(), Word = "東工大", OriginalWord = "東工大", Base = "東工大", Feature1 = "名詞", Feature2 = "固有名詞",
					Feature3 = "組織", Feature4 = "*", Yomi = "トウコウダイ", Pronunciation = "トーコーダイ", SpeechYomi = "とうきょうこうぎょうだいがく", Update = DateTime.Now,
				});
				user.Save();
				user.Export();
				Open("母校 東工大に行く。");
				Click("ribbonModeButton");
				Click("readSentenceButton");
				Spoken(1);
				// With morphological analysis on, the registered word is read by its speech
				// reading; after the list is cleared and exported again the third read returns to
				// the plain text, so each read follows the dictionary as last exported.
				Click("useMorphAnalToggleButton", "true");
				Click("readSentenceButton");
				Spoken(2);
				user.WordList.Clear();
				user.Save();
				user.Export();
				Click("readSentenceButton");
				Assert.Equal(new[] { "母校 東工大に行く。", "母校 とうきょうこうぎょうだいがくに行く。", "母校 東工大に行く。" }, Spoken(3).Select(Heard));
			}
			finally
			{
				for (int i = 0; i < files.Length; i++)
				{
					if (saved[i] == null) File.Delete(files[i]); else File.WriteAllBytes(files[i], saved[i]);
				}
			}
		}

		[Fact]
		public void RibbonModeAndHighlightGalleries_ChooseControlsAndColours()
		{
			Open("色です。");
			// The colour galleries are disabled on the simple ribbon, so this click fails before
			// the mode switch.
			Assert.False(ribbon.Execute("highlightSentenceColorGallery", "2"));
			Click("speaker2ToggleButton", "true");
			// Switching to the full ribbon keeps the speaker chosen before, index 1, and shows the
			// highlight group.
			Click("ribbonModeButton");
			Assert.Equal(RibbonMode.Full, AddInPreference.CurrentUser.RibbonMode);
			Assert.Equal(1, AddInPreference.CurrentUser.Speaker);
			Assert.Contains("[ribbon] highlightGroup: visible=True", Lines("[ribbon]"));

			// Gallery arguments are item indices; the asserts below show the sentence, word and
			// text colours these indices pick.
			Click("highlightSentenceColorGallery", "2");
			Click("highlightWordColorGallery", "4");
			Click("highlightTextColorGallery", "8");
			Click("readSentenceButton");
			Spoken(1);
			var shown = Lines("[word]");
			Assert.Contains($"[word] shading 0-5 {Hex(HighlightColors.Green)}: \"色です。¶\"", shown);
			Assert.Contains($"[word] shading 0-1 {Hex(HighlightColors.Blue)}: \"色\"", shown);
			Assert.Contains($"[word] font color 0-1 {Hex(TextColors.Red)}: \"色\"", shown);

			// A second click returns to the simple ribbon and hides the group again.
			Click("ribbonModeButton");
			Assert.Equal(RibbonMode.Simple, AddInPreference.CurrentUser.RibbonMode);
			Assert.Contains("[ribbon] highlightGroup: visible=False", Lines("[ribbon]"));
		}

		[Fact]
		public void CommentsAndBookmarks_AddedOnTheSelectionListedJumpedToAndDeleted()
		{
			var doc = Open("一文目です。二文目です。");
			Click("ribbonModeButton");
			// 6 to 9 selects 二文目; the comment and both bookmarks anchor there, and the bookmarks
			// are named in sequence.
			word.Selection.SetRange(6, 9);
			Click("addCommentButton");
			Click("addBookmarkButton");
			Click("addBookmarkButton");

			Assert.Equal("二文目", doc.Comments.Single().Scope.Text);
			Assert.Equal(new[] { "しおり1", "しおり2" }, doc.Bookmarks.Select(b => b.Name));
			var comments = new CommentPanelContext(doc);
			Assert.Equal("二文目", comments.Items.Single().AnchorText);
			comments.Items.Single().Delete();
			Assert.Empty(doc.Comments);
			Assert.Empty(comments.Items);

			word.Selection.SetRange(0, 0);
			// Scrolling to a bookmark selects its range, 6 to 9, from a cursor at 0; no list is
			// needed for this.
			new BookmarkItem(doc.Bookmarks.First(), null).Scroll();
			Assert.Equal(new[] { 6, 9 }, new[] { word.Selection.Start, word.Selection.End });
			// The list's constructor sorts a WPF view, which Mono lacks: here its rows are made without it.
			var bookmarks = (BookmarkPanelContext)FormatterServices.GetUninitializedObject(typeof(BookmarkPanelContext));
			// GetUninitializedObject runs no constructor, so Items would stay null; its backing
			// field is set by reflection.
			typeof(BookmarkPanelContext).GetField("<Items>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(bookmarks, new ObservableCollection<BookmarkItem>());
			bookmarks.Items.Add(new BookmarkItem(doc.Bookmarks.First(), bookmarks));
			// Deleting a row removes its bookmark from the document and the row from its list.
			bookmarks.Items.Single().Delete();
			Assert.Equal(new[] { "しおり2" }, doc.Bookmarks.Select(b => b.Name));
			Assert.Empty(bookmarks.Items);
		}

		[Fact]
		public void PageLayout_ChangesAndRestoreGoesBackToTheDocumentsOwn()
		{
			var doc = Open("ページです。");
			// The first character's white is the document's own formatting, which restore must
			// keep.
			doc.Range(0, 1).Font.Color = WdColor.wdColorWhite;
			float chars = doc.PageSetup.CharsLine, lines = doc.PageSetup.LinesPage;
			Click("ribbonModeButton");
			Click("wideCharsLineButton");
			Click("wideCharsLineButton");
			Click("narrowLinesPageButton");
			Click("toggleRuledLinesButton");
			Click("pageBackColorGallery", "3");
			Click("pageTextColorGallery", "8");

			// Two clicks of wide lower the characters per line by 2 and narrow lines adds one line
			// per page.
			Assert.Equal(new[] { chars - 2, lines + 1 }, new[] { doc.PageSetup.CharsLine, doc.PageSetup.LinesPage });
			Assert.True(word.Options.DisplayGridLines);
			// ColorTranslator.ToOle puts red in the low byte, the order Word's colour values use.
			Assert.Equal(ColorTranslator.ToOle(Color.FromArgb(255, 249, 209)), doc.Background.Fill.ForeColor.RGB);
			Assert.Equal((WdColor)ColorTranslator.ToOle(Color.FromArgb(253, 32, 32)), doc.Content.Font.Color);

			Click("narrowCharsLineButton");
			// Restore brings back the page setup, hides grid lines and sets a white background;
			// only the character the document coloured itself stays white, the rest returns to
			// automatic.
			Click("restoreButton");
			Assert.Equal(new[] { chars, lines }, new[] { doc.PageSetup.CharsLine, doc.PageSetup.LinesPage });
			Assert.False(word.Options.DisplayGridLines);
			Assert.Equal(0xFFFFFF, doc.Background.Fill.ForeColor.RGB);
			Assert.Equal(WdColor.wdColorWhite, doc.Range(0, 1).Font.Color);
			Assert.Equal(WdColor.wdColorAutomatic, doc.Range(1, 7).Font.Color);
		}

		[Fact]
		public void AutoPhoneticGuide_PutsReadingsLessOkuriganaOnKanjiWords()
		{
			var doc = Open("漢字を読む。");
			// A guide already on 漢字 with only part of its reading.
			doc.Range(0, 2).PhoneticGuide("かん", WdPhoneticGuideAlignmentType.wdPhoneticGuideAlignmentCenter, 0, 0, "");

			// With true, existing guides are kept, so 漢字 keeps かん, while 読む gets よ on the kanji
			// only, leaving the okurigana bare; with false the existing guide is replaced, giving
			// かんじ.
			Assert.Equal(new[] { 6 }, addIn.InsertPhoneticGuide(true));
			Assert.Equal(new[] { "漢字:かん", "読:よ" }, Guides(doc));
			Assert.Equal(new[] { 6 }, addIn.InsertPhoneticGuide(false));
			Assert.Equal(new[] { "漢字:かんじ", "読:よ" }, Guides(doc));

			// With guides present, reading uses them; turning the ruby toggle off reads the base
			// text instead.
			Click("readSentenceButton");
			Assert.Equal("かんじをよむ。", Heard(Spoken(1).Single()));
			Click("ribbonModeButton");
			Click("rubyToggleButton", "false");
			Click("readSentenceButton");
			Assert.Equal("漢字を読む。", Heard(Spoken(2).Last()));
		}

		[Fact]
		public void HidePhoneticGuide_HidesThemAndShowsThemAgainLosingNone()
		{
			var doc = Open("漢字と読む。\n今日です。");
			// ToList enumerates the returned sequence fully.
			addIn.InsertPhoneticGuide(true).ToList();
			var guides = Guides(doc);
			Click("ribbonModeButton");
			// Hiding removes the guide fields and leaves only base text, paragraph marks showing
			// as '\r'; a second click puts back the same guides in the same order.
			Click("hideRubyButton");
			Assert.Equal("漢字と読む。\r今日です。\r", doc.Content.Text);
			Assert.Empty(doc.Content.Fields);

			Click("hideRubyButton");
			Assert.Equal(guides, Guides(doc));
			Assert.Equal(new[] { "漢字:かんじ", "読:よ", "今日:きょう" }, guides);
			Click("editRubyButton");
			Assert.Contains("[word] dialog wdDialogPhoneticGuide shown", Lines("[word]"));
		}

		[Fact]
		public void Licence_NewUserStartsATrialAndAnExpiredTrialDisablesTheReadingControls()
		{
			Open("一文目です。");
			// After the registry wipe the add-in sees a first run and a trial licence.
			Assert.True(AddInPreference.CurrentUser.InitialSetup);
			Assert.Equal(LicenseStatus.Trial, LicenseKeyStore.Status);
			Click("startButton");
			Spoken(1);

			// Moving the trial start 31 days back, in the form the store reads, makes the ribbon
			// refuse the reading controls without a restart.
			using (var k = Registry.CurrentUser.CreateSubKey(Key)) k.SetValue("TrialStart", DateTime.Now.AddDays(-31).ToString("yyyyMMddHHmmss"));
			Clear();
			Assert.False(ribbon.Execute("startButton"));
			Assert.False(ribbon.Execute("speaker2ToggleButton", "true"));
			Assert.Contains("[ribbon] startButton is disabled: nothing done", Lines("[ribbon]"));
		}

		[Fact]
		public void AddInComponent_ReadsForComCallers()
		{
			Open(string.Concat(Enumerable.Repeat("一二三四五六七八九十", 10)) + "。二文目です。三文目です。");
			// The automation service object is what COM callers get from the add-in.
			var component = (IAddinComponent)addIn.RequestComAddInAutomationService();
			component.ReadForward();
			component.ReadForward();
			component.ReadBackward();
			// The first sentence is 101 characters, so two forwards and one back leave the cursor
			// at 101, the start of 二文目です。.
			Assert.Equal(101, word.Selection.Start);
			component.ReadSentence();
			Assert.Equal("二文目です。", Heard(Spoken(1).Single()));

			Clear();
			// 102 to 104 is 文目 in the second sentence.
			word.Selection.SetRange(102, 104);
			component.ReadSelection();
			Assert.Equal("文目", Heard(Spoken(1).Single()));

			Clear();
			word.Selection.SetRange(0, 0);
			component.StartReading();
			Assert.True(SpinWait.SpinUntil(() => Lines("[word] shading 2-3").Length > 0, 10000));
			component.StopReading();
			Thread.Sleep(200);
			Assert.EndsWith("[cancelled]", Lines("[speech]").Single());
		}

		[Fact]
		public void WordEvents_EnableTheControlsAndClosingTheDocumentStopsItsReading()
		{
			// With no document open, start is disabled; opening one and selecting text enables the
			// selection button through Word's events.
			Assert.False(ribbon.Execute("startButton"));
			var doc = Open(string.Concat(Enumerable.Repeat("一二三四五六七八九十", 10)));
			word.Selection.SetRange(0, 2);
			Assert.Contains("[ribbon] readSelectionButton: enabled=True", Lines("[ribbon]"));

			Click("startButton");
			Assert.True(SpinWait.SpinUntil(() => Lines("[word] shading 2-3").Length > 0, 10000));
			// Closing the document cancels its reading before Close returns, so the cancelled line
			// is there without waiting.
			doc.Close();
			Assert.EndsWith("[cancelled]", Lines("[speech]").Single());
			Assert.False(ribbon.Execute("startButton"));
		}

		[Fact]
		public void ReadingPreferences_SaveTheChosenSpeakersAndANewSampleReadStopsTheOneBefore()
		{
			// Speaker index 1 makes the second speaker active, for Japanese and English alike.
			var model = new ReadingPreferenceViewModel { Speaker = 1 };
			// A one second pause between sentences leaves a window to start a new sample read.
			model.ReadingPauseSec.Value = 1;
			model.Save();
			new EnglishReadingPreferenceViewModel { Speaker = 1 }.Save();
			Assert.Same(AddInPreference.CurrentUser.Speaker2, AddInPreference.CurrentUser.ActiveSpeaker);
			Assert.Same(AddInPreference.CurrentUser.English.Speaker2, AddInPreference.CurrentUser.English.ActiveSpeaker);

			using (var sample = new BackgroundSpeaker { Preference = model })
			{
				sample.Speak("一文目。二文目。");
				Assert.True(SpinWait.SpinUntil(() => Lines("[speech]").Length > 0, 10000));
				// The first read is now in its one second pause between sentences.
				Thread.Sleep(300);
				sample.Speak("三文目。");
				// The second Speak cancels the first read during its pause, so 二文目。 is never
				// spoken; the wait lets the new text finish before disposal.
				Thread.Sleep(2000);
			}
			Assert.Equal(new[] { "一文目。", "三文目。" }, Lines("[speech]").Select(Heard));
		}

		[Fact]
		public void Actions_TraceTheirFailuresInsteadOfThrowingIntoWord()
		{
			// With no document open, starting to read and the out-of-range volume 101 and rate -11
			// are traced, not thrown, and the preference stays at volume 100 and rate 0.
			addIn.StartReading();
			addIn.ChangeVolume(101);
			addIn.ChangeRate(-11);
			Assert.Equal(new[] { 100, 0 }, new[] { AddInPreference.CurrentUser.ActiveSpeaker.Volume, AddInPreference.CurrentUser.ActiveSpeaker.Rate });

			Open("一文目です。\n\n二文目です。");
			Click("forwardButton");
			Click("forwardButton");
			// After two forwards the cursor is at 8, the second sentence's start past the empty
			// paragraph at 7, and nothing is spoken.
			Assert.Equal(8, word.Selection.Start);
			Assert.Empty(Lines("[speech]"));
		}

		[Fact]
		public void Files_OpenActivateCopyAndForgetRecentOnes()
		{
			var first = Open("一。");
			var other = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			File.WriteAllText(other, "二。");
			try
			{
				// A file not yet open is opened and made active; opening a path that is already
				// open activates that document.
				addIn.OpenFile(other, false);
				Assert.Equal(other, word.ActiveDocument.FullName);
				addIn.OpenFile(path, false);
				Assert.Same(first, word.ActiveDocument);
				// Opening as a copy adds a third document with the same content.
				addIn.OpenFileAsCopy(other);
				Assert.Equal("二。\r", word.ActiveDocument.Content.Text);
				Assert.Equal(3, word.Documents.Count);

				// Only that entry leaves the recent files list, so the first file remains.
				addIn.DeleteRecentFile(other);
				Assert.Equal(new[] { path }, word.RecentFiles.Select(f => Path.Combine(f.Path, f.Name)));
			}
			finally
			{
				File.Delete(other);
			}
		}
	}
}
