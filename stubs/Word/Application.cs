// Stand-in for Word's object model (Microsoft.Office.Interop.Word), written from the add-in's calls: the application
// with its documents, windows, selection, events, recent files, dialogs and options. Word has no screen here: each
// visible change is printed as one "[word] " line; a dialog is only reported, nobody answers it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Word
{
	public delegate void ApplicationEvents4_DocumentChangeEventHandler();
	public delegate void ApplicationEvents4_DocumentOpenEventHandler(Document Doc);
	public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);
	public delegate void ApplicationEvents4_WindowSelectionChangeEventHandler(Selection Sel);

	public class Application
	{
		internal readonly List<Document> docs = new List<Document>();
		internal int count;
		Document active;
		public Application()
		{
			Documents = new Documents(this);
		}
		/// <summary>
		/// Always 16.0 in this stub, whereas Word reports the version that is actually installed.
		/// </summary>
		public string Version => "16.0";
		public Documents Documents { get; }
		public Document ActiveDocument => active ?? throw new InvalidOperationException("This command is not available because no document is open.");
		public Window ActiveWindow => ActiveDocument.window;
		public Selection Selection => ActiveWindow.Selection;
		public RecentFiles RecentFiles { get; } = new RecentFiles(new List<RecentFile>());
		public Dialogs Dialogs { get; } = new Dialogs();
		public Options Options { get; } = new Options();
		public event ApplicationEvents4_DocumentChangeEventHandler DocumentChange;
		public event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
		public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
		public event ApplicationEvents4_WindowSelectionChangeEventHandler WindowSelectionChange;

		internal void OnSelectionChange(Selection s) => WindowSelectionChange?.Invoke(s);
		internal Document Show(Document d, bool opened)
		{
			docs.Add(d);
			active = d;
			if (opened) DocumentOpen?.Invoke(d);
			DocumentChange?.Invoke();
			return d;
		}
		internal void Activate(Document d)
		{
			if (active == d) return;
			active = d;
			Out.Print($"activated {d.Name}");
			DocumentChange?.Invoke();
		}
		internal void Close(Document d)
		{
			bool cancel = false;
			// Cancel is ignored in this stub: the document closes even when a handler sets it to
			// true, where Word would keep it open. The stub also never asks whether to save
			// changes.
			DocumentBeforeClose?.Invoke(d, ref cancel);
			docs.Remove(d);
			active = docs.LastOrDefault();
			Out.Print($"closed {d.Name}");
			DocumentChange?.Invoke();
		}
	}

	public class Documents : WordCollection<Document>
	{
		readonly Application app;
		internal Documents(Application app) : base(() => app.docs.ToList()) { this.app = app; }
		/// <summary>Opens a text file (one paragraph a line) or a .docx (the text of its paragraphs).</summary>
		public Document Open(string FileName)
		{
			var full = System.IO.Path.GetFullPath(FileName);
			var d = app.docs.Find(x => x.FullName == full);
			if (d != null) { d.Activate(); return d; }
			d = new Document(app, full, full);
			Out.Print($"opened {full}: {d.Paragraphs.Count} paragraphs");
			app.RecentFiles.Add(d);
			return app.Show(d, true);
		}
		/// <summary>A new document, with the text of Template when one is given.</summary>
		public Document Add(string Template = "")
		{
			var d = new Document(app, $"Document{++app.count}", Template == "" ? null : Template);
			Out.Print($"new document {d.Name}{(Template == "" ? "" : " from " + Template)}");
			return app.Show(d, false);
		}
	}

	public class Window
	{
		static int next = 0x10000;
		internal Window(Document d)
		{
			Document = d;
			Selection = new Selection(d.story);
			Hwnd = next += 4;
		}
		public Document Document { get; }
		public Selection Selection { get; }
		public View View { get; } = new View();
		public int Hwnd { get; }
		public Window NewWindow()
		{
			var w = Document.window = new Window(Document);
			Out.Print($"new window {w.Hwnd} on {Document.Name}");
			Document.Activate();
			return w;
		}
		/// <summary>
		/// Start is ignored and nothing scrolls in this stub; it only prints the range's end,
		/// whereas Word scrolls the window so that Obj comes into view.
		/// </summary>
		public void ScrollIntoView(Range Obj, bool Start) => Out.Print($"scrolled to {Obj.End}");
	}

	public class View
	{
		bool backgrounds = true;
		public bool DisplayBackgrounds
		{
			get => backgrounds;
			set { if (backgrounds != value) Out.Print("page color " + ((backgrounds = value) ? "shown" : "hidden")); }
		}
	}

	/// <summary>The cursor: a range whose every move is printed and raises WindowSelectionChange.</summary>
	public class Selection : Range
	{
		internal Selection(Story s) : base(s, 0, 0) { }
		public Range Range => Duplicate;
		public override void SetRange(int Start, int End)
		{
			base.SetRange(Start, End);
			Out.Print($"selection {start}-{end}: {Out.Q(Chs())}");
			D.App.OnSelectionChange(this);
		}
	}

	public class RecentFiles : WordCollection<RecentFile>
	{
		readonly List<RecentFile> list;
		internal RecentFiles(List<RecentFile> list) : base(() => { lock (list) return list.ToList(); }) { this.list = list; }
		public RecentFile Add(object Document)
		{
			var f = new RecentFile(list, ((Document)Document).FullName);
			lock (list)
			{
				list.RemoveAll(e => e.full == f.full);
				list.Insert(0, f);
			}
			return f;
		}
	}

	public class RecentFile
	{
		readonly List<RecentFile> list;
		internal readonly string full;
		internal RecentFile(List<RecentFile> list, string full) { this.list = list; this.full = full; }
		public string Name => System.IO.Path.GetFileName(full);
		public string Path => System.IO.Path.GetDirectoryName(full);
		public void Delete()
		{
			lock (list) list.Remove(this);
			Out.Print($"recent file removed: {full}");
		}
	}

	public class Dialogs { public Dialog this[WdWordDialog Index] => new Dialog(Index); }

	public class Dialog
	{
		readonly WdWordDialog type;
		internal Dialog(WdWordDialog type) { this.type = type; }
		/// <summary>Nobody answers it here: it returns 0, as when it is cancelled.</summary>
		public int Show()
		{
			Out.Print($"dialog {type} shown");
			return 0;
		}
	}

	public class Options
	{
		bool grid;
		public bool DisplayGridLines
		{
			get => grid;
			set { if (grid != value) Out.Print("document grid lines " + ((grid = value) ? "shown" : "hidden")); }
		}
	}
}
