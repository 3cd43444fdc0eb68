/*
 * Word add-in core that reads the active document aloud and provides display, pane and ruby tools.
 * Reading flows from Read to a BackgroundWorker running ReadRanges, which shades and speaks
 * sentences in turn. Meanwhile the speaker's SpeakWord event highlights the current word, and both
 * sides share wordFormat under the sync lock. The idle event is reset while a worker runs and set
 * when it ends, and StopReading polls it. Page and color changes store one undo action per
 * document and key in restores, and Restore runs them. Entry points go through Try, so errors are
 * traced and return false instead of reaching Word.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using DictionaryLib.Common;
using East.WordTalker.Common;
using East.WordTalker.Core;
using East.WordTalker.Dialogs;
using East.WordTalker.Pane;
using East.WordTalker.Preferences;
using East.WordTalker.WordHelper;
using Microsoft.Office.Tools;
using Office = Microsoft.Office.Core;
using Word = Microsoft.Office.Interop.Word;
using Format = System.Collections.Generic.List<System.Tuple<int, int, Microsoft.Office.Interop.Word.WdColor, Microsoft.Office.Interop.Word.WdColor>>;

namespace East.WordTalker
{
    /// <summary>
    /// アドイン本体。Word から Startup/Shutdown が、リボンと COM から各機能が呼ばれます。
    /// 各機能は例外を Word に投げず、トレースに残します。
    /// </summary>
    public partial class ThisAddIn
    {
        private AddInRibbon ribbon;
        private Speaker speaker;
        private BackgroundWorker worker;
        /// <summary>
        /// Signaled while no reading worker runs. Read resets it and ReadRanges sets it in its
        /// finally block, so WaitOne(0) tells whether reading is in progress.
        /// </summary>
        private readonly ManualResetEvent idle = new ManualResetEvent(true);
        /// <summary>
        /// Guards wordFormat and format restoring, which both the worker thread and the SpeakWord
        /// handler touch.
        /// </summary>
        private readonly object sync = new object();
        /// <summary>
        /// Document that the current or latest reading ran on; highlighting addresses it even if
        /// another document becomes active.
        /// </summary>
        private Word.Document readingDocument;
        /// <summary>単語ハイライト前の書式（開始, 終了, 網掛け, 文字色）</summary>
        private Format wordFormat;
        /// <summary>
        /// One bookshelf pane per Word window, and on the next line one comment/bookmark pane per
        /// document, each created on its first toggle.
        /// </summary>
        private readonly Dictionary<Word.Window, CustomTaskPane> bookshelfPanes = new Dictionary<Word.Window, CustomTaskPane>();
        private readonly Dictionary<Word.Document, CustomTaskPane> commentBookmarkPanes = new Dictionary<Word.Document, CustomTaskPane>();
        /// <summary>文書ごとの、最初の変更前に戻す処理（ページ設定・色）</summary>
        private readonly Dictionary<Word.Document, Dictionary<string, Action>> restores = new Dictionary<Word.Document, Dictionary<string, Action>>();
        /// <summary>文書ごとの、隠したルビ（位置, 親文字, ルビ）</summary>
        private readonly Dictionary<Word.Document, List<Tuple<int, string, string>>> hiddenGuides = new Dictionary<Word.Document, List<Tuple<int, string, string>>>();

        public ThisAddIn(Word.Application application, CustomTaskPaneCollection customTaskPanes)
        {
            this.Application = application;
            this.CustomTaskPanes = customTaskPanes;
        }

        public Word.Application Application { get; }

        public CustomTaskPaneCollection CustomTaskPanes { get; }

        /// <summary>
        /// Word 2013 (15.0) 以降の場合は true を取得します。
        /// </summary>
        public bool IsOver2013 => double.Parse(this.Application.Version, CultureInfo.InvariantCulture) >= 15;

        private static AddInPreference Preference => AddInPreference.CurrentUser;

        /// <summary>
        /// The ribbon is built on the first call and the same object is returned afterwards.
        /// </summary>
        public Office.IRibbonExtensibility CreateRibbonExtensibilityObject() => this.ribbon ?? (this.ribbon = new AddInRibbon());

        public object RequestComAddInAutomationService() => new AddInComponent();

        public void Startup()
        {
            // Set first, so code that reaches the add-in through Globals works during the rest of
            // startup.
            Globals.ThisAddIn = this;
            // Each startup step has its own Try, so one failing step does not skip the steps after
            // it.
            this.Try(() =>
            {
                if (!Preference.InitialSetup)
                {
                    SpVoiceSetup.RegisterVoices();
                    // The flag is set only after RegisterVoices returns, so a failed registration
                    // is tried again at the next startup.
                    Preference.InitialSetup = true;
                }
            });
            this.Try(() =>
            {
                LicenseKeyStore.Refresh();
                // The reminder shows at most once per calendar day while the license is not
                // Verified, because only the date part of the last shown time is compared.
                if (LicenseKeyStore.Status != LicenseStatus.Verified && Preference.LastActivationReminderShown.Date != DateTime.Today)
                {
                    this.ShowActivationReminder();
                    Preference.LastActivationReminderShown = DateTime.Now;
                }
            });
            this.Try(() =>
            {
                // If construction fails, speaker stays null; Shutdown allows for this with ?.
                this.speaker = new Speaker();
                this.speaker.SpeakWord += this.Speaker_SpeakWord;
            });
            // Word's recent files are joined from Path and Name into full paths before being added
            // to the add-in's own list.
            this.Try(() => UserSettings.Default.AddRecentFiles(this.Application.RecentFiles.Cast<Word.RecentFile>().Select(f => Path.Combine(f.Path, f.Name)).ToList()));
            // Ribbon controls are enabled only while at least one document is open, and
            // read-selection only while the selection is not empty.
            this.Application.DocumentChange += () => this.Try(() => this.ribbon.ControlEnabled = this.Application.Documents.Count > 0);
            this.Application.WindowSelectionChange += selection => this.Try(() => this.ribbon.ReadSelectionEnabled = selection.Start != selection.End);
            this.Application.DocumentOpen += document => this.Try(() => UserSettings.Default.AddRecentFile(document.FullName));
            this.Application.DocumentBeforeClose += (Word.Document document, ref bool cancel) => this.Try(() =>
            {
                // Closing the document being read stops reading first, because the worker and the
                // highlight hold ranges in it.
                if (document == this.readingDocument)
                {
                    this.StopReading();
                }
                // The pane is removed from both Word's collection and the dictionary, so no pane
                // outlives its document.
                if (this.commentBookmarkPanes.TryGetValue(document, out var pane))
                {
                    this.CustomTaskPanes.Remove(pane);
                    this.commentBookmarkPanes.Remove(document);
                }
            });
        }

        public void Shutdown() => this.Try(() =>
        {
            // Reading stops before the speaker is disposed, so the worker no longer uses it.
            this.StopReading();
            this.speaker?.Dispose();
            this.speaker = null;
            TtsVoice.CleanUp();
        });

        private void ShowActivationReminder() => this.ShowDialog(new ActivationReminderDialog());

        public void StartReading() => this.Try(() =>
        {
            // WaitOne(0) tests without blocking, so a start request during reading is ignored.
            // Reading runs from the sentence holding the cursor to the end of the document.
            if (this.idle.WaitOne(0))
            {
                var sentences = this.Sentences();
                this.Read(sentences.Skip(this.CursorSentence(sentences)), true);
            }
        });

        public void StopReading() => this.Try(() =>
        {
            if (!this.idle.WaitOne(0))
            {
                // CancelAsync only sets CancellationPending, which ReadRanges checks between
                // ranges. Cancel is repeated every 50 ms until idle is signaled, so a Speak call
                // begun after an earlier Cancel is stopped too.
                this.worker.CancelAsync();
                do
                {
                    this.speaker.Cancel();
                } while (!this.idle.WaitOne(50));
            }
        });

        public void ReadSentence() => this.Try(() =>
        {
            var sentences = this.Sentences();
            // Only the cursor's sentence is read, and the cursor moves to its start.
            this.Read(sentences.Skip(this.CursorSentence(sentences)).Take(1), true);
        });

        public void ReadSelection() => this.Try(() =>
        {
            var document = this.Application.ActiveDocument;
            int start = this.Application.Selection.Start, end = this.Application.Selection.End;
            // Sentences overlapping the selection are clipped to it. For example, a selection of
            // 10..25 over sentences 0..15 and 15..40 gives the ranges 10..15 and 15..25. The
            // cursor is not moved, so the selection is kept.
            this.Read(this.Sentences().Where(s => s.End > start && s.Start < end)
                .Select(s => document.Range(Math.Max(s.Start, start), Math.Min(s.End, end))), false);
        });

        public void ReadForward() => this.Try(() => this.MoveSentence(1));

        public void ReadBackward() => this.Try(() => this.MoveSentence(-1));

        /// <summary>
        /// カーソルを前後の文に移し、読み上げ中だった場合はそこから読み続けます。
        /// </summary>
        private void MoveSentence(int step)
        {
            // Whether reading was on is captured before StopReading, because StopReading ends it.
            bool reading = !this.idle.WaitOne(0);
            this.StopReading();
            var sentences = this.Sentences();
            if (sentences.Count == 0)
            {
                return;
            }
            // The target is clamped to the list. With 5 sentences and the cursor in the last one
            // (4), step +1 gives Min(Max(5, 0), 4) = 4, so the cursor stays there.
            int index = Math.Min(Math.Max(this.CursorSentence(sentences) + step, 0), sentences.Count - 1);
            this.Application.Selection.SetRange(sentences[index].Start, sentences[index].Start);
            if (reading)
            {
                this.Read(sentences.Skip(index), true);
            }
        }

        /// <summary>
        /// 作業中の文書の空でない文の一覧を取得します。
        /// </summary>
        private List<Word.Range> Sentences() =>
            this.Application.ActiveDocument.Content.Sentences.Cast<Word.Range>().Where(s => !string.IsNullOrWhiteSpace(s.Text)).ToList();

        /// <summary>
        /// カーソルのある文の番号を取得します。
        /// </summary>
        private int CursorSentence(List<Word.Range> sentences)
        {
            int start = this.Application.Selection.Start;
            // Picks the last sentence starting at or before the cursor. A cursor before the first
            // sentence, or an empty list, gives -1, which is raised to 0.
            return Math.Max(0, sentences.FindLastIndex(s => s.Start <= start));
        }

        /// <summary>
        /// 指定の範囲を順にバックグラウンドで読み上げます。
        /// </summary>
        private void Read(IEnumerable<Word.Range> ranges, bool moveCursor)
        {
            // Any running worker is stopped first, so at most one worker reads at a time.
            this.StopReading();
            // Ranges are listed on the calling thread before the worker starts. When there are
            // none, nothing starts and idle stays signaled.
            var list = ranges.ToList();
            if (list.Count == 0)
            {
                return;
            }
            // Recorded so that highlighting and format restoring keep addressing this document.
            this.readingDocument = this.Application.ActiveDocument;
            var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
            worker.DoWork += (sender, e) => this.ReadRanges(worker, list, moveCursor);
            this.worker = worker;
            // Reset before RunWorkerAsync, so a StopReading right after this call already sees
            // that reading is in progress.
            this.idle.Reset();
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread. For each sentence it may move the cursor, saves the shading
        /// and text color, shades the sentence, speaks its reading ranges, restores the format,
        /// then pauses. Cancellation is checked before each sentence and each range.
        /// </summary>
        private void ReadRanges(BackgroundWorker worker, List<Word.Range> ranges, bool moveCursor)
        {
            try
            {
                foreach (var sentence in ranges)
                {
                    if (worker.CancellationPending)
                    {
                        return;
                    }
                    if (moveCursor)
                    {
                        this.Application.Selection.SetRange(sentence.Start, sentence.Start);
                    }
                    var format = SaveFormat(sentence);
                    try
                    {
                        sentence.Shading.BackgroundPatternColor = Preference.HighlightColor;
                        // Duplicate gives EnumerateReadingRange its own Range object, separate
                        // from the one in the list.
                        foreach (var range in sentence.Duplicate.EnumerateReadingRange(Preference.ReadPhoneticGuide))
                        {
                            if (worker.CancellationPending)
                            {
                                return;
                            }
                            this.speaker.Speak(Preference.CreateSpeakInfo(range));
                        }
                    }
                    finally
                    {
                        lock (this.sync)
                        {
                            // The word highlight is undone before the sentence shading, because
                            // the word's saved format was taken while the sentence was already
                            // shaded. The reverse order would leave sentence shading on that word.
                            this.RestoreWordFormat();
                            RestoreFormat(this.readingDocument, format, true);
                        }
                    }
                    // The pause lasts ReadingPause but ends early once cancellation is requested.
                    SpinWait.SpinUntil(() => worker.CancellationPending, Preference.ReadingPause);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                // Cancellation exceptions end reading quietly and anything else is traced; in both
                // cases idle is set below.
                AddInTrace.TraceError("読み上げでエラーが発生しました。", ex);
            }
            finally
            {
                this.idle.Set();
            }
        }

        /// <summary>
        /// 読み上げ中の単語をハイライトします。
        /// </summary>
        private void Speaker_SpeakWord(object sender, SpeakWordEventArgs e)
        {
            try
            {
                if (!Preference.WordHighlight)
                {
                    return;
                }
                // e.Start and e.End are inclusive indexes into Info.Charactors, and entries with
                // End == Start are dropped. For example, Start 3 and End 5 take entries 3, 4 and
                // 5.
                var chars = e.Info.Charactors.Skip(e.Start).Take(e.End - e.Start + 1).Where(c => c.End > c.Start).ToList();
                if (chars.Count == 0)
                {
                    return;
                }
                // The previous word is restored before this one is saved, so wordFormat never
                // records highlight colors. The span runs from the smallest start to the largest
                // end of the kept entries.
                lock (this.sync)
                {
                    this.RestoreWordFormat();
                    var range = this.readingDocument.Range(chars.Min(c => c.Start), chars.Max(c => c.End));
                    this.wordFormat = SaveFormat(range);
                    range.Shading.BackgroundPatternColor = Preference.HighlightWordColor;
                    range.Font.Color = Preference.HighlightTextColor;
                }
            }
            catch (Exception ex)
            {
                AddInTrace.TraceError("単語のハイライトでエラーが発生しました。", ex);
            }
        }

        private void RestoreWordFormat()
        {
            // Restores the last highlighted word once, then clears the record so a second call
            // does nothing; both callers hold sync.
            if (this.wordFormat != null)
            {
                RestoreFormat(this.readingDocument, this.wordFormat, true);
                this.wordFormat = null;
            }
        }

        /// <summary>
        /// 範囲の網掛けと文字色を、同じ書式の続く区間ごとに記録します。
        /// </summary>
        private static Format SaveFormat(Word.Range range)
        {
            var format = new Format();
            foreach (Word.Range c in range.Characters)
            {
                var shading = c.Shading.BackgroundPatternColor;
                var color = c.Font.Color;
                var last = format.LastOrDefault();
                // A character extends the last run only if it starts where that run ends and has
                // the same shading and color. For example, characters 0..1 and 1..2 in white/black
                // followed by 2..3 in yellow/black give (0, 2, white, black) and (2, 3, yellow,
                // black).
                if (last != null && last.Item2 == c.Start && last.Item3 == shading && last.Item4 == color)
                {
                    format[format.Count - 1] = Tuple.Create(last.Item1, c.End, shading, color);
                }
                else
                {
                    format.Add(Tuple.Create(c.Start, c.End, shading, color));
                }
            }
            return format;
        }

        private static void RestoreFormat(Word.Document document, Format format, bool shading)
        {
            foreach (var f in format)
            {
                var range = document.Range(f.Item1, f.Item2);
                // With shading false only the text color is set; the page text color restore uses
                // this because only font color was changed there.
                if (shading)
                {
                    range.Shading.BackgroundPatternColor = f.Item3;
                }
                range.Font.Color = f.Item4;
            }
        }

        /// <summary>
        /// Volume and rate commands act on the preferences' active speaker, and the English
        /// variants on the English preferences' active speaker.
        /// </summary>
        public void VolumeUp() => this.Try(() => Preference.ActiveSpeaker.VolumeUp());

        public void VolumeDown() => this.Try(() => Preference.ActiveSpeaker.VolumeDown());

        public void ChangeVolume(int volume) => this.Try(() => Preference.ActiveSpeaker.Volume = volume);

        public void RateUp() => this.Try(() => Preference.ActiveSpeaker.RateUp());

        public void RateDown() => this.Try(() => Preference.ActiveSpeaker.RateDown());

        public void ChangeRate(int rate) => this.Try(() => Preference.ActiveSpeaker.Rate = rate);

        public void EnglishVolumeUp() => this.Try(() => Preference.English.ActiveSpeaker.VolumeUp());

        public void EnglishVolumeDown() => this.Try(() => Preference.English.ActiveSpeaker.VolumeDown());

        public void ChangeEnglishVolume(int volume) => this.Try(() => Preference.English.ActiveSpeaker.Volume = volume);

        public void EnglishRateUp() => this.Try(() => Preference.English.ActiveSpeaker.RateUp());

        public void EnglishRateDown() => this.Try(() => Preference.English.ActiveSpeaker.RateDown());

        public void ChangeEnglishRate(int rate) => this.Try(() => Preference.English.ActiveSpeaker.Rate = rate);

        /// <summary>
        /// Word のウィンドウを親としてダイアログを表示します。
        /// </summary>
        public bool? ShowDialog(System.Windows.Window window)
        {
            // An owner is set only while a document is open, since ActiveWindow needs one;
            // otherwise the dialog opens without an owner.
            if (this.Application.Documents.Count > 0)
            {
                new System.Windows.Interop.WindowInteropHelper(window).Owner = new IntPtr(this.Application.ActiveWindow.Hwnd);
            }
            return window.ShowDialog();
        }

        /// <summary>
        /// The bool is Try's result, true when no exception occurred, not the dialog's result.
        /// </summary>
        public bool ConfigureReadingPreferecne() => this.Try(() =>
        {
            this.StopReading();
            this.ShowDialog(new ReadingPreferenceDialog());
        });

        public bool ConfigureEnglishReadingPreferecne() => this.Try(() =>
        {
            this.StopReading();
            this.ShowDialog(new EnglishReadingPreferenceDialog());
        });

        public bool ConfigureHighlightColor() => this.Try(() =>
        {
            this.StopReading();
            this.ShowDialog(new HighlightColorDialog());
        });

        public void VersionInformation() => this.Try(() =>
        {
            // The ribbon is invalidated only when the version dialog returns true.
            if (this.ShowDialog(new VersionDialog()) == true)
            {
                this.ribbon.Invalidate();
            }
        });

        public void EditReadingDictionary() => this.Try(() => this.ShowDialog(new DictionaryDialog()));

        public void ToggleBookshelfPane() => this.Try(() =>
        {
            var window = this.Application.ActiveWindow;
            // A pane is created on first use for each window. A new task pane starts hidden, so
            // this first toggle shows it.
            if (!this.bookshelfPanes.TryGetValue(window, out var pane))
            {
                pane = this.bookshelfPanes[window] = this.CustomTaskPanes.Add(Host(new BookshelfPane()), "本棚", window);
            }
            pane.Visible = !pane.Visible;
        });

        public void ToggleCommentBookmarkPane() => this.Try(() =>
        {
            var document = this.Application.ActiveDocument;
            // Keyed by document but placed in the document's active window; DocumentBeforeClose
            // removes it.
            if (!this.commentBookmarkPanes.TryGetValue(document, out var pane))
            {
                pane = this.commentBookmarkPanes[document] = this.CustomTaskPanes.Add(Host(new CommentBookmarkPane(document)), "コメント・しおり", document.ActiveWindow);
            }
            pane.Visible = !pane.Visible;
        });

        public void AddComment() => this.Try(() =>
        {
            var document = this.Application.ActiveDocument;
            // An empty comment is added on the selection, then this document's pane, if one
            // exists, is reloaded to show it.
            document.Comments.Add(this.Application.Selection.Range, string.Empty);
            this.ReloadPane(document);
        });

        public void AddBookmark() => this.Try(() =>
        {
            var document = this.Application.ActiveDocument;
            // Picks the lowest free number starting at 1, so with only しおり2 present the new name
            // is しおり1.
            int n = 1;
            while (document.Bookmarks.Exists("しおり" + n))
            {
                n++;
            }
            document.Bookmarks.Add("しおり" + n, this.Application.Selection.Range);
            this.ReloadPane(document);
        });

        private void ReloadPane(Word.Document document)
        {
            if (this.commentBookmarkPanes.TryGetValue(document, out var pane))
            {
                ReloadPane(pane);
            }
        }

        /// <summary>
        /// Relies on Host's layout, where the first control is the ElementHost whose child is the
        /// CommentBookmarkPane.
        /// </summary>
        private static void ReloadPane(CustomTaskPane pane) =>
            ((CommentBookmarkPane)((System.Windows.Forms.Integration.ElementHost)pane.Control.Controls[0]).Child).Reload();

        /// <summary>
        /// Task panes take a Windows Forms control, so the WPF element is placed in an ElementHost
        /// that fills a UserControl.
        /// </summary>
        private static System.Windows.Forms.UserControl Host(System.Windows.UIElement element)
        {
            var control = new System.Windows.Forms.UserControl();
            control.Controls.Add(new System.Windows.Forms.Integration.ElementHost { Dock = System.Windows.Forms.DockStyle.Fill, Child = element });
            return control;
        }

        /// <summary>
        /// These commands step chars per line or lines per page by one. Change records the first
        /// value per key so that Restore can return to it.
        /// </summary>
        public void WideCharsLine() => this.Try(() => this.Change("CharsLine", d => d.PageSetup.CharsLine, (d, v) => d.PageSetup.CharsLine = v, v => v - 1));

        public void NarrowCharsLine() => this.Try(() => this.Change("CharsLine", d => d.PageSetup.CharsLine, (d, v) => d.PageSetup.CharsLine = v, v => v + 1));

        public void WideLinesPage() => this.Try(() => this.Change("LinesPage", d => d.PageSetup.LinesPage, (d, v) => d.PageSetup.LinesPage = v, v => v - 1));

        public void NarrowLinesPage() => this.Try(() => this.Change("LinesPage", d => d.PageSetup.LinesPage, (d, v) => d.PageSetup.LinesPage = v, v => v + 1));

        /// <summary>
        /// DisplayGridLines is an application option, yet its old value is recorded under the
        /// active document.
        /// </summary>
        public void ToggleRuledLines() => this.Try(() => this.Change("RuledLines", d => this.Application.Options.DisplayGridLines, (d, v) => this.Application.Options.DisplayGridLines = v, v => !v));

        public void ChangePageBackColor(Color color) => this.Try(() =>
        {
            // The background color and DisplayBackgrounds are remembered under separate keys, and
            // backgrounds are turned on so the color is displayed.
            this.Change("BackColor", d => d.Background.Fill.ForeColor.RGB, (d, v) => d.Background.Fill.ForeColor.RGB = v, v => ColorTranslator.ToOle(color));
            this.Change("DisplayBackgrounds", d => d.ActiveWindow.View.DisplayBackgrounds, (d, v) => d.ActiveWindow.View.DisplayBackgrounds = v, v => true);
        });

        public void ChangePageTextColor(Color color) => this.Try(() =>
        {
            var document = this.Application.ActiveDocument;
            // The whole document's color runs are saved before recoloring; the restore sets only
            // the text color and leaves shading alone.
            this.Remember(document, "TextColor", SaveFormat(document.Content), f => RestoreFormat(document, f, false));
            document.Content.Font.Color = (Word.WdColor)ColorTranslator.ToOle(color);
        });

        /// <summary>
        /// ページ設定と色を、文書の最初の変更前に戻します。
        /// </summary>
        public void Restore() => this.Try(() =>
        {
            var document = this.Application.ActiveDocument;
            if (this.restores.TryGetValue(document, out var actions))
            {
                // The entry is removed before the actions run, so the next change records fresh
                // original values.
                this.restores.Remove(document);
                foreach (var restore in actions.Values)
                {
                    restore();
                }
            }
        });

        private void Change<T>(string key, Func<Word.Document, T> get, Action<Word.Document, T> set, Func<T, T> change)
        {
            var document = this.Application.ActiveDocument;
            // Remember keeps only the first old value per key, so CharsLine changed 40 → 39 → 38
            // still restores to 40.
            var old = get(document);
            this.Remember(document, key, old, v => set(document, v));
            set(document, change(old));
        }

        private void Remember<T>(Word.Document document, string key, T old, Action<T> restore)
        {
            // Creates the per-document action table on demand.
            if (!this.restores.TryGetValue(document, out var actions))
            {
                this.restores[document] = actions = new Dictionary<string, Action>();
            }
            if (!actions.ContainsKey(key))
            {
                actions[key] = () => restore(old);
            }
        }

        public void EditPhoneticGuide() => this.Try(() =>
        {
            this.StopReading();
            this.Application.Dialogs[Word.WdWordDialog.wdDialogPhoneticGuide].Show();
        });

        /// <summary>
        /// 自動ルビのダイアログを表示します。
        /// </summary>
        public void AutoPhoneticGuide() => this.Try(() =>
        {
            // Reading stops before the dialog opens.
            this.StopReading();
            this.ShowDialog(new PhoneticGuideDialog());
        });

        /// <summary>
        /// 漢字を含む単語に、形態素解析（ユーザ辞書付き）の読みから送り仮名を除いたルビをふります。
        /// 段落ごとに、到達した文書上の位置を返します。
        /// </summary>
        /// <param name="incremental">true: 既存のルビを残す。false: ふり直す。</param>
        public IEnumerable<int> InsertPhoneticGuide(bool incremental)
        {
            // This is an iterator, so nothing runs until the caller enumerates, including the
            // removal of old ruby. Errors reach the caller because there is no Try, and each yield
            // reports a position for progress.
            var document = this.Application.ActiveDocument;
            if (!incremental)
            {
                RemovePhoneticGuides(document);
            }
            var mecab = UseMorphAnalSpeakHelper.CreateMeCab();
            // Paragraph bounds are taken up front, and shift adds the growth from ruby inserted so
            // far, which keeps later bounds correct.
            var paragraphs = document.Paragraphs.Cast<Word.Paragraph>().Select(p => Tuple.Create(p.Range.Start, p.Range.End)).ToList();
            int shift = 0;
            foreach (var paragraph in paragraphs)
            {
                int end = document.Content.End;
                int start = paragraph.Item1 + shift;
                string text = document.Range(start, paragraph.Item2 + shift).Text;
                var words = new List<Tuple<int, string, string>>();
                int position = 0;
                foreach (var node in mecab.Parse(text))
                {
                    // Surfaces are searched from the end of the last match, so a repeated word
                    // maps to its next occurrence; a surface that is not found is skipped.
                    int index = text.IndexOf(node.Surface, position, StringComparison.Ordinal);
                    if (index < 0)
                    {
                        continue;
                    }
                    position = index + node.Surface.Length;
                    string yomi = node.GetYomi()?.ToHiragana();
                    // Only words passing IsYomiWord, with a reading and at least one CJK unified
                    // ideograph (U+4E00–U+9FFF) or 々, get ruby.
                    if (string.IsNullOrEmpty(yomi) || !node.IsYomiWord() || !node.Surface.Any(ch => (ch >= '\u4E00' && ch <= '\u9FFF') || ch == '々'))
                    {
                        continue;
                    }
                    // The count from CountEnds is cut from the end of both the surface and the
                    // reading. With a count of 1, 読む/よむ gives 読 with よ. A word is kept only if
                    // some reading remains.
                    int okurigana = node.Surface.CountEnds(yomi);
                    if (yomi.Length > okurigana)
                    {
                        words.Add(Tuple.Create(index, node.Surface.Substring(0, node.Surface.Length - okurigana), yomi.Substring(0, yomi.Length - okurigana)));
                    }
                }
                // Words are applied from the last one back, so earlier offsets stay valid while
                // each insertion changes the text after it.
                foreach (var word in Enumerable.Reverse(words))
                {
                    AddPhoneticGuide(document, start + word.Item1, word.Item2, word.Item3);
                }
                // shift gains this paragraph's length change, and the yielded value is the
                // paragraph's end in the updated document.
                shift += document.Content.End - end;
                yield return paragraph.Item2 + shift;
            }
        }

        /// <summary>
        /// 文書のルビを隠す、または隠したルビを元に戻します。
        /// </summary>
        public void TogglePhoneticGuide() => this.Try(() =>
        {
            this.StopReading();
            var document = this.Application.ActiveDocument;
            // Hidden ruby is restored starting from the last entry, because the stored positions
            // are for the text without ruby and each insertion moves everything after it.
            if (this.hiddenGuides.TryGetValue(document, out var guides))
            {
                this.hiddenGuides.Remove(document);
                foreach (var guide in Enumerable.Reverse(guides))
                {
                    AddPhoneticGuide(document, guide.Item1, guide.Item2, guide.Item3);
                }
            }
            else
            {
                this.hiddenGuides[document] = RemovePhoneticGuides(document);
            }
        });

        /// <summary>
        /// Puts centered ruby over start..start+text.Length.
        /// </summary>
        private static void AddPhoneticGuide(Word.Document document, int start, string text, string guide) =>
            document.Range(start, start + text.Length).PhoneticGuide(guide, Word.WdPhoneticGuideAlignmentType.wdPhoneticGuideAlignmentCenter, 0, 0, string.Empty);

        /// <summary>
        /// 文書のルビを親文字に置き換え、置き換えた後の（位置, 親文字, ルビ）を返します。
        /// </summary>
        private static List<Tuple<int, string, string>> RemovePhoneticGuides(Word.Document document)
        {
            // Ruby is found as "\x15" characters carrying a field that MatchPhoneticGuide matches;
            // group 3 is the base text and group 2 the ruby.
            var guides = (from Word.Range c in document.Content.Characters
                          where c.Text == "\x15"
                          let match = c.Fields.Cast<Word.Field>().Select(f => f.MatchPhoneticGuide()).FirstOrDefault(m => m.Success)
                          where match != null
                          select new { c.Start, c.End, Text = match.Groups[3].Value, Guide = match.Groups[2].Value }).ToList();
            // Replaced from the end, so the start positions of earlier ruby stay valid.
            foreach (var guide in Enumerable.Reverse(guides))
            {
                document.Range(guide.Start, guide.End).Text = guide.Text;
            }
            // Positions are then shifted to post-replacement values, since each replacement
            // changes the length by Text.Length - (End - Start). For example, ruby at 5..6 over 漢字
            // adds 1, so the next one found at 20 is stored at 21.
            int shift = 0;
            var removed = new List<Tuple<int, string, string>>();
            foreach (var guide in guides)
            {
                removed.Add(Tuple.Create(guide.Start + shift, guide.Text, guide.Guide));
                shift += guide.Text.Length - (guide.End - guide.Start);
            }
            return removed;
        }

        public void OpenFile(string path, bool newWindow) => this.Try(() =>
        {
            // Paths are compared ignoring case; an already open document gets a new window or is
            // activated instead of being opened again.
            var document = this.Application.Documents.Cast<Word.Document>().FirstOrDefault(d => string.Equals(d.FullName, path, StringComparison.OrdinalIgnoreCase));
            if (document == null)
            {
                this.Application.Documents.Open(path);
            }
            else if (newWindow)
            {
                document.ActiveWindow.NewWindow();
            }
            else
            {
                document.Activate();
            }
        });

        /// <summary>
        /// Documents.Add uses the file as a template, so a new unsaved document is created rather
        /// than the file being opened.
        /// </summary>
        public void OpenFileAsCopy(string path) => this.Try(() => this.Application.Documents.Add(path));

        public void DeleteRecentFile(string path) => this.Try(() =>
        {
            // Matches are listed before deleting, so RecentFiles is not changed while it is being
            // enumerated.
            foreach (var file in this.Application.RecentFiles.Cast<Word.RecentFile>().Where(f => string.Equals(Path.Combine(f.Path, f.Name), path, StringComparison.OrdinalIgnoreCase)).ToList())
            {
                file.Delete();
            }
        });

        /// <summary>
        /// 処理を行い、例外はトレースに残します。成功した場合は true を返します。
        /// </summary>
        private bool Try(Action action, [CallerMemberName] string name = null)
        {
            // The caller's member name, such as StartReading, is filled in by the compiler and
            // names the failing command in the trace.
            try
            {
                action();
                return true;
            }
            catch (Exception ex)
            {
                AddInTrace.TraceError(name + " でエラーが発生しました。", ex);
                return false;
            }
        }
    }

    internal sealed partial class Globals
    {
        /// <summary>
        /// 起動中のアドインを取得します。
        /// </summary>
        internal static ThisAddIn ThisAddIn { get; set; }
    }
}
