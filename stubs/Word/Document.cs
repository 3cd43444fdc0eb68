// Stand-in for Word's object model (Microsoft.Office.Interop.Word), written from the add-in's calls: a document (its
// text read from a text file, one paragraph a line, or from a .docx's paragraphs), its comments, bookmarks, page
// setup, page colour and one undo step per text change. Each visible change is printed as one "[word] " line.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Word
{
	public class Document
	{
		internal readonly Application App;
		internal readonly Story story;
		internal Window window;
		internal readonly List<Comment> comments = new List<Comment>();
		internal readonly List<Bookmark> bookmarks = new List<Bookmark>();
		readonly Stack<(int s, List<Ch> old, int n)> undo = new Stack<(int, List<Ch>, int)>();

		internal Document(Application app, string fullName, string source)
		{
			App = app;
			FullName = fullName;
			story = new Story(this, source == null ? new[] { new Ch { C = '\r' } } : Read(source));
			window = new Window(this);
			Bookmarks = new Bookmarks(this);
			Comments = new Comments(this);
		}
		public string FullName { get; }
		public string Name => System.IO.Path.GetFileName(FullName);
		public Range Content => new Range(story, 0, story.Chars.Count);
		public Range Range(int Start = 0, int End = int.MaxValue)
		{
			var r = new Range(story, 0, 0);
			r.SetRange(Start, End);
			return r;
		}
		public Paragraphs Paragraphs => Content.Paragraphs;
		public Bookmarks Bookmarks { get; }
		public Comments Comments { get; }
		public PageSetup PageSetup { get; } = new PageSetup();
		public Shape Background { get; } = new Shape();
		public Window ActiveWindow => window;
		public void Activate() => App.Activate(this);
		public void Close() => App.Close(this);
		/// <summary>Takes back the last text changes (typing, phonetic guides).</summary>
		public bool Undo(int Times = 1)
		{
			// Only edits to the main text push an undo step here (see Edit). Shading and font
			// colour changes, comments, bookmarks and edits to comment text therefore cannot be
			// undone, whereas Word's undo takes these back too.
			lock (this)
			{
				for (int i = 0; i < Times; i++)
				{
					if (undo.Count == 0) return false;
					var (s, old, n) = undo.Pop();
					Edit(story, s, s + n, old, null, true);
				}
				return true;
			}
		}

		internal void Edit(Story st, int s, int e, IList<Ch> chars, string msg = null, bool undoing = false)
		{
			lock (this)
			{
				var old = st.Chars.GetRange(s, e - s);
				if (st == story && !undoing) undo.Push((s, old, chars.Count));
				st.Replace(s, e, chars);
				Out.Print((undoing ? "undo: " : "") + (msg ?? $"text {s}-{e} {Out.Q(old)} -> {Out.Q(chars)}"));
			}
		}
		/// <summary>The page a position falls on: lines wrap after CharsLine characters, pages after LinesPage lines.</summary>
		internal int PageOf(int pos)
		{
			lock (this)
			{
				int line = 0, col = 0, w = (int)PageSetup.CharsLine;
				for (int i = 0; i < Math.Min(pos, story.Chars.Count - 1); i++)
					if (story.Chars[i].C == '\r') { line++; col = 0; }
					else if (col == w) { line++; col = 1; }
					else col++;
				return (int)(line / PageSetup.LinesPage) + 1;
			}
		}
		internal Comment AddComment(Range scope, string text)
		{
			lock (this)
			{
				var c = new Comment(this, scope.Duplicate, text);
				comments.Add(c);
				Out.Print($"comment {c.Index} added on {scope.start}-{scope.end} {Out.Q(scope.Chs())}: {Out.Q(text)}");
				return c;
			}
		}

		IEnumerable<Ch> Read(string path)
		{
			if (!path.EndsWith(".docx", StringComparison.OrdinalIgnoreCase))
				return string.Concat(File.ReadAllLines(path).Select(l => l + "\r")).DefaultIfEmpty('\r').Select(c => new Ch { C = c });
			XDocument x;
			using (var z = ZipFile.OpenRead(path))
			using (var s = z.GetEntry("word/document.xml").Open())
				x = XDocument.Load(s);
			string N(XElement e) => e.Name.LocalName;
			string T(XElement e, string part) => string.Concat(e.Elements().Where(p => N(p) == part).Descendants().Where(t => N(t) == "t").Select(t => t.Value));
			var l = new List<Ch>();
			foreach (var p in x.Descendants().Where(p => N(p) == "p" && !p.Ancestors().Any(a => N(a) == "txbxContent")))
			{
				foreach (var e in p.Descendants().Where(e => e.Ancestors().TakeWhile(a => a != p).All(a => N(a) != "ruby" && N(a) != "txbxContent")))
				{
					string n = N(e), r = N(e.Parent);
					if (r == "r" && n == "t") l.AddRange(e.Value.Select(c => new Ch { C = c }));
					else if (r == "r" && (n == "tab" || n == "br")) l.Add(new Ch { C = n == "tab" ? '\t' : '\v' });
					else if (n == "docPr") l.Add(new Ch { C = '/', Shape = new InlineShape { AlternativeText = (string)e.Attribute("descr") ?? "", Title = (string)e.Attribute("title") ?? "" } });
					else if (n == "ruby")
					{
						var ch = new Ch { C = '\x15' };
						string b = T(e, "rubyBase"), g = T(e, "rt");
						ch.Field = new Field(this, ch, Field.Guide(g, b, WdPhoneticGuideAlignmentType.wdPhoneticGuideAlignmentOneTwoOne, 0), $"{b}({g})");
						l.Add(ch);
					}
				}
				l.Add(new Ch { C = '\r' });
			}
			return l.Count == 0 ? new[] { new Ch { C = '\r' } } : l;
		}
	}

	public class PageSetup
	{
		float chars = 40, lines = 36;
		public float CharsLine { get => chars; set => Set(ref chars, value); }
		public float LinesPage { get => lines; set => Set(ref lines, value); }
		void Set(ref float f, float v)
		{
			if (v < 1) throw new ArgumentOutOfRangeException("value", v, "The value is out of range.");
			if (f == v) return;
			f = v;
			Out.Print($"page setup: {chars} characters a line, {lines} lines a page");
		}
	}

	public class Shape { public FillFormat Fill { get; } = new FillFormat(); }
	public class FillFormat { public ColorFormat ForeColor { get; } = new ColorFormat(); }
	public class ColorFormat
	{
		int rgb = 0xFFFFFF;
		public int RGB
		{
			get => rgb;
			set { if (rgb != value) Out.Print($"page color {Out.C(rgb = value)}"); }
		}
	}

	public class Comments : WordCollection<Comment>
	{
		readonly Document d;
		internal Comments(Document d) : base(() => { lock (d) return d.comments.OrderBy(c => c.scope.start).ToList(); }) { this.d = d; }
		public Comment Add(Range Range, string Text = "") => d.AddComment(Range, Text);
	}

	public class Comment
	{
		internal readonly Document d;
		internal readonly Range scope;
		readonly Story text;
		internal Comment(Document d, Range scope, string text)
		{
			this.d = d;
			this.scope = scope;
			this.text = new Story(d, (text ?? "").Select(c => new Ch { C = c }));
			// In this stub the author is the operating-system account name; Word takes it from the
			// user name set in its options.
			Author = Environment.UserName;
		}
		public string Author { get; }
		/// <summary>
		/// Always null in this stub, which has no replies; in Word a reply gives the comment it
		/// answers.
		/// </summary>
		public Comment Ancestor { get; }
		public int Index => d.Comments.ToList().IndexOf(this) + 1;
		public Range Range => new Range(text, 0, text.Chars.Count);
		public Range Scope => scope.Duplicate;
		public void Edit() => Out.Print($"comment {Index} open for editing: {Out.Q(Range.Text)}");
		public void Delete()
		{
			lock (d)
			{
				Out.Print($"comment {Index} deleted: {Out.Q(Range.Text)}");
				d.comments.Remove(this);
			}
		}
		public void DeleteRecursively()
		{
			Delete();
		}
	}

	public class Bookmarks : WordCollection<Bookmark>
	{
		readonly Document d;
		internal Bookmarks(Document d) : base(() => { lock (d) return d.bookmarks.OrderBy(b => b.Name, StringComparer.OrdinalIgnoreCase).ToList(); }) { this.d = d; }
		public bool Exists(string Name) { lock (d) return d.bookmarks.Exists(b => Is(b, Name)); }
		public Bookmark Add(string Name, Range Range)
		{
			lock (d)
			{
				d.bookmarks.RemoveAll(b => Is(b, Name));
				var m = new Bookmark(d, Name, Range.Duplicate);
				d.bookmarks.Add(m);
				Out.Print($"bookmark {Name} added on {Range.start}-{Range.end}: {Out.Q(Range.Chs())}");
				return m;
			}
		}
		static bool Is(Bookmark b, string name) => string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase);
	}

	public class Bookmark
	{
		readonly Document d;
		readonly Range r;
		internal Bookmark(Document d, string name, Range r) { this.d = d; Name = name; this.r = r; }
		public string Name { get; }
		public int Start => r.start;
		public Range Range => r.Duplicate;
		public void Delete()
		{
			lock (d) d.bookmarks.Remove(this);
			Out.Print($"bookmark {Name} deleted");
		}
	}
}
