// Stand-in for Word's object model (Microsoft.Office.Interop.Word), written from the add-in's calls: a range over a
// story of characters (paragraph mark "\r"; a field or an inline shape takes one position), each character with its
// shading and font colour, and the collections a range gives. Ranges move as the text before them is edited.
// Word has no screen here: each visible change is printed as one "[word] " line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Word
{
	static class Out
	{
		public static void Print(string s) => Console.WriteLine("[word] " + s);
		public static string Q(string t)
		{
			t = new string(t.Select(c => c == '\r' ? '¶' : c < ' ' ? '·' : c).ToArray());
			return "\"" + (t.Length > 40 ? t.Substring(0, 40) + "…" : t) + "\"";
		}
		/// <summary>Characters as printed: a phonetic guide as its text with the ruby in brackets.</summary>
		internal static string Q(IEnumerable<Ch> cs) => Q(string.Concat(cs.Select(c => c.Field?.Shown ?? c.C.ToString())));
		public static string C(int v) => v == (int)WdColor.wdColorAutomatic ? "automatic" : $"#{v & 255:X2}{v >> 8 & 255:X2}{v >> 16 & 255:X2}";
	}

	/// <summary>One story position: its character, formatting and the field or inline shape it holds.</summary>
	class Ch
	{
		public char C;
		public WdColor Shade = WdColor.wdColorAutomatic, Color = WdColor.wdColorAutomatic;
		public Field Field;
		public InlineShape Shape;
		public Ch Copy(char c) => new Ch { C = c, Shade = Shade, Color = Color };
	}

	/// <summary>The characters of a document's text, a comment or a field code, and the ranges on them.</summary>
	class Story
	{
		public readonly Document Doc;
		public readonly List<Ch> Chars;
		readonly List<WeakReference<Range>> ranges = new List<WeakReference<Range>>();
		int limit = 256;
		public Story(Document doc, IEnumerable<Ch> chars) { Doc = doc; Chars = chars.ToList(); }
		public string Text(int s, int e) => new string(Chars.GetRange(s, e - s).Select(c => c.C).ToArray());
		public void Track(Range r)
		{
			lock (Doc)
			{
				if (ranges.Count > limit) { ranges.RemoveAll(w => !w.TryGetTarget(out _)); limit = ranges.Count * 2 + 256; }
				ranges.Add(new WeakReference<Range>(r));
			}
		}
		/// <summary>Replaces [s, e) with chars; ranges after it move, ranges inside it shrink to the new text.</summary>
		public void Replace(int s, int e, IList<Ch> chars)
		{
			Chars.RemoveRange(s, e - s);
			Chars.InsertRange(s, chars);
			int n = chars.Count, d = n - (e - s);
			foreach (var w in ranges)
				if (w.TryGetTarget(out var r))
				{
					r.start = r.start <= s ? r.start : r.start >= e ? r.start + d : s;
					r.end = r.end <= s ? r.end : r.end >= e ? r.end + d : s + n;
				}
		}
		/// <summary>The story cut in pieces, a new one beginning at each i where brk holds.</summary>
		public List<(int s, int e)> Split(Func<List<Ch>, int, bool> brk)
		{
			var l = new List<(int, int)>();
			for (int i = 1, s = 0; i <= Chars.Count; i++)
				if (i == Chars.Count || brk(Chars, i)) { l.Add((s, i)); s = i; }
			return l;
		}
		public static bool Para(List<Ch> c, int i) => c[i - 1].C == '\r';
		static bool Term(char c) => "。．.！？!?".IndexOf(c) >= 0;
		static bool Tail(char c) => " 　」』）)”’\"'".IndexOf(c) >= 0;
		public static bool Sentence(List<Ch> c, int i)
		{
			if (Para(c, i)) return true;
			if (c[i].C == '\r' || Term(c[i].C) || Tail(c[i].C)) return false;
			int j = i - 1;
			while (j > 0 && Tail(c[j].C)) j--;
			return Term(c[j].C);
		}
	}

	public class Range
	{
		internal readonly Story story;
		internal int start, end;
		internal Range(Story story, int start, int end) { this.story = story; this.start = start; this.end = end; story.Track(this); }
		internal Document D => story.Doc;
		public Document Document => story.Doc;
		public int Start => start;
		public int End => end;
		public virtual void SetRange(int Start, int End)
		{
			lock (D)
			{
				int n = story.Chars.Count;
				start = Math.Max(0, Math.Min(Start, n));
				end = Math.Max(start, Math.Min(End, n));
			}
		}
		public Range Duplicate => new Range(story, start, end);
		public string Text
		{
			get { lock (D) return story.Text(start, end); }
			set
			{
				lock (D)
				{
					var p = start < story.Chars.Count ? story.Chars[start] : start > 0 ? story.Chars[start - 1] : new Ch();
					D.Edit(story, start, end, (value ?? "").Select(p.Copy).ToList());
				}
			}
		}
		public void Collapse(WdCollapseDirection Direction = WdCollapseDirection.wdCollapseStart)
		{
			SetRange(start, start);
		}
		public int MoveEnd(WdUnits Unit = WdUnits.wdCharacter, int Count = 1)
		{
			int old = end;
			SetRange(start, end + Count);
			return end - old;
		}
		public bool InRange(Range Range) => Range.story == story && start >= Range.start && end <= Range.end;
		public void Select()
		{
			if (story == D.story) D.window.Selection.SetRange(start, end);
		}
		public Shading Shading => new Shading(this);
		public Font Font => new Font(this);
		public ListFormat ListFormat => new ListFormat();
		public RangeInformation Information => new RangeInformation(this);
		public Paragraphs Paragraphs => new Paragraphs(() => Parts(Story.Para).Select(r => new Paragraph(r)).ToList());
		public Sentences Sentences => new Sentences(() => Parts(Story.Sentence));
		public Characters Characters => new Characters(() => { lock (D) return Enumerable.Range(start, end - start).Select(i => new Range(story, i, i + 1)).ToList(); });
		public Fields Fields => new Fields(() => Chs().Where(c => c.Field != null).Select(c => c.Field).ToList());
		public InlineShapes InlineShapes => new InlineShapes(() => Chs().Where(c => c.Shape != null).Select(c => c.Shape).ToList());

		/// <summary>Replaces the range with a phonetic guide: an EQ field holding the ruby and the range's text.</summary>
		public void PhoneticGuide(string Text, WdPhoneticGuideAlignmentType Alignment = WdPhoneticGuideAlignmentType.wdPhoneticGuideAlignmentOneTwoOne,
			int Raise = 0, int FontSize = 0, string FontName = "")
		{
			lock (D)
			{
				string b = this.Text;
				var ch = (start < story.Chars.Count ? story.Chars[start] : new Ch()).Copy('\x15');
				ch.Field = new Field(D, ch, Field.Guide(Text, b, Alignment, Raise), $"{b}({Text})");
				D.Edit(story, start, end, new[] { ch }, $"phonetic guide {start}: {Out.Q(b)} ({Text})");
			}
		}

		internal List<Ch> Chs() { lock (D) return story.Chars.GetRange(start, end - start); }
		/// <summary>The pieces of the story that overlap the range (the one at the range when it is collapsed).</summary>
		List<Range> Parts(Func<List<Ch>, int, bool> brk)
		{
			lock (D)
			{
				var all = story.Split(brk);
				var l = all.Where(g => g.e > start && g.s < Math.Max(end, start + 1)).ToList();
				if (l.Count == 0 && all.Count > 0) l.Add(all.Last());
				return l.Select(g => new Range(story, g.s, g.e)).ToList();
			}
		}
		internal WdColor Get(Func<Ch, WdColor> f)
		{
			lock (D)
			{
				int e = Math.Max(end, Math.Min(start + 1, story.Chars.Count));
				var v = story.Chars.GetRange(start, e - start).Select(f).Distinct().ToList();
				return v.Count == 1 ? v[0] : v.Count == 0 ? WdColor.wdColorAutomatic : (WdColor)9999999;
			}
		}
		internal void Set(string what, Func<Ch, WdColor> f, Action<Ch> a, WdColor v)
		{
			lock (D)
			{
				var cs = Chs().Where(c => f(c) != v).ToList();
				if (cs.Count == 0) return;
				cs.ForEach(a);
				Out.Print($"{what} {start}-{end} {Out.C((int)v)}: {Out.Q(Chs())}");
			}
		}
	}

	public class Shading
	{
		readonly Range r;
		internal Shading(Range r) { this.r = r; }
		public WdColor BackgroundPatternColor
		{
			get => r.Get(c => c.Shade);
			set => r.Set("shading", c => c.Shade, c => c.Shade = value, value);
		}
	}

	public class Font
	{
		readonly Range r;
		internal Font(Range r) { this.r = r; }
		public WdColor Color
		{
			get => r.Get(c => c.Color);
			set => r.Set("font color", c => c.Color, c => c.Color = value, value);
		}
	}

	/// <summary>Documents here hold no list numbering.</summary>
	public class ListFormat
	{
		public string ListString => "";
	}

	public class RangeInformation
	{
		readonly Range r;
		internal RangeInformation(Range r) { this.r = r; }
		public object this[WdInformation Type] => r.D.PageOf(r.end);
	}

	public class WordCollection<T> : IEnumerable<T>
	{
		readonly Func<IList<T>> items;
		internal WordCollection(Func<IList<T>> items) { this.items = items; }
		public int Count => items().Count;
		public T First => items().FirstOrDefault();
		public T Last => items().LastOrDefault();
		public IEnumerator<T> GetEnumerator() => items().GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
	public class Sentences : WordCollection<Range> { internal Sentences(Func<IList<Range>> f) : base(f) { } }
	public class Characters : WordCollection<Range> { internal Characters(Func<IList<Range>> f) : base(f) { } }
	public class Paragraphs : WordCollection<Paragraph> { internal Paragraphs(Func<IList<Paragraph>> f) : base(f) { } }
	public class Fields : WordCollection<Field> { internal Fields(Func<IList<Field>> f) : base(f) { } }
	public class InlineShapes : WordCollection<InlineShape> { internal InlineShapes(Func<IList<InlineShape>> f) : base(f) { } }

	public class Paragraph
	{
		readonly Range r;
		internal Paragraph(Range r) { this.r = r; }
		public Range Range => r.Duplicate;
	}

	/// <summary>A picture in the text; what it shows is told by its alternative text.</summary>
	public class InlineShape
	{
		public string AlternativeText { get; set; } = "";
		public string Title { get; set; } = "";
	}

	/// <summary>A field: one story position ("\x15") with its code; a phonetic guide is an EQ field.</summary>
	public class Field
	{
		readonly Document doc;
		readonly Ch ch;
		readonly Story code;
		internal readonly string Shown;
		internal Field(Document doc, Ch ch, string code, string shown)
		{
			Shown = shown;
			this.doc = doc;
			this.ch = ch;
			this.code = new Story(doc, code.Select(c => new Ch { C = c }));
			Type = WdFieldType.wdFieldFormula;
		}
		internal static string Guide(string ruby, string text, WdPhoneticGuideAlignmentType a, int raise) =>
			$"EQ \\* jc{(int)a} \\* hps10 \\o\\ad(\\s\\up {raise}({ruby}),{text})";
		int Pos => doc.story.Chars.IndexOf(ch);
		public WdFieldType Type { get; }
		public Range Code => new Range(code, 0, code.Chars.Count);
		public Range Result { get { lock (doc) return new Range(doc.story, Pos, Pos); } }
	}
}
