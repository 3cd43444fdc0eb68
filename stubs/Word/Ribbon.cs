// Stand-in for the Office ribbon (Microsoft.Office.Core), written from the add-in's ribbon class and its customUI
// XML: the ribbon interfaces and a host that reads the customUI, calls onLoad, runs a control's onAction with
// Office's callback arguments (when the control and its group and tab are enabled and visible) and, when the add-in
// invalidates, asks the controls' get* callbacks and prints what they now show as "[ribbon] " lines. There is no
// screen, so no image callback is ever called.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Office.Core
{
	public interface IRibbonExtensibility { string GetCustomUI(string RibbonID); }
	public interface IRibbonUI { void Invalidate(); void InvalidateControl(string ControlID); }
	public interface IRibbonControl { }

	public class RibbonHost : IRibbonUI
	{
		class Control : IRibbonControl { }

		readonly IRibbonExtensibility addIn;
		readonly Dictionary<string, string> shown = new Dictionary<string, string>();
		List<XElement> controls;
		public RibbonHost(IRibbonExtensibility addIn) { this.addIn = addIn; }

		/// <summary>Reads the customUI, calls its onLoad with this host and asks every control what it shows.</summary>
		public void Load()
		{
			var ui = XDocument.Parse(addIn.GetCustomUI("Microsoft.Word.Document"));
			controls = ui.Descendants().Where(e => Id(e) != null).ToList();
			Console.WriteLine($"[ribbon] loaded {controls.Count} controls");
			Call(A(ui.Root, "onLoad"), this);
			foreach (var e in controls) shown[Id(e)] = State(e);
		}

		/// <summary>Clicks a control: a button; a toggleButton with argument "true"/"false"; a dropDown or
		/// gallery with argument the item's index. False when it is unknown, disabled, hidden or has no such item.</summary>
		public bool Execute(string controlId, string argument = null)
		{
			var e = controls.FirstOrDefault(c => Id(c) == controlId);
			var action = e == null ? null : A(e, "onAction");
			if (action == null) return Fail($"{controlId}: no such control with an onAction");
			var off = e.AncestorsAndSelf().Select(Off).FirstOrDefault(s => s != null);
			if (off != null) return Fail($"{controlId} is {off}: nothing done");
			var c = Ctl(e);
			switch (e.Name.LocalName)
			{
				case "toggleButton":
					var pressed = bool.Parse(argument);
					Console.WriteLine($"[ribbon] {controlId} pressed={pressed}");
					Call(action, c, pressed);
					break;
				case "dropDown":
				case "gallery":
					int i = int.Parse(argument), n = Call(A(e, "getItemCount"), c) as int? ?? 0;
					if (i < 0 || i >= n) return Fail($"{controlId} has no item {i}");
					Console.WriteLine($"[ribbon] {controlId} selected {i}" + (Label(e, i) is string t ? $" ({t})" : ""));
					Call(action, c, "", i);
					break;
				default:
					Console.WriteLine($"[ribbon] {controlId} clicked");
					Call(action, c);
					break;
			}
			return true;
		}

		/// <summary>Asks every control again and prints those that now show something else.</summary>
		public void Invalidate()
		{
			foreach (var e in controls)
			{
				var s = State(e);
				if (shown[Id(e)] != s) Console.WriteLine($"[ribbon] {Id(e)}: {s}");
				shown[Id(e)] = s;
			}
		}

		/// <summary>Asks the control again and prints what it shows.</summary>
		public void InvalidateControl(string ControlID)
		{
			var e = controls.FirstOrDefault(c => Id(c) == ControlID);
			if (e == null) { Fail($"InvalidateControl: no control {ControlID}"); return; }
			var s = shown[ControlID] = State(e);
			if (s != "") Console.WriteLine($"[ribbon] {ControlID}: {s}");
		}

		static string A(XElement e, string name) => e?.Attribute(name)?.Value;
		static string Id(XElement e) => A(e, "id");
		static bool Fail(string s) { Console.WriteLine("[ribbon] " + s); return false; }
		IRibbonControl Ctl(XElement e) => new Control();

		string Label(XElement e, int i) => A(e, "getItemLabel") is string gl ? Call(gl, Ctl(e), i) as string : null;

		/// <summary>"disabled" or "hidden" when the element's getEnabled or getVisible say so.</summary>
		string Off(XElement e)
		{
			bool No(string get) => A(e, get) is string g && Call(g, Ctl(e)) as bool? == false;
			return No("getEnabled") ? "disabled" : No("getVisible") ? "hidden" : null;
		}

		string State(XElement e)
		{
			var c = Ctl(e);
			var l = new List<string>();
			if (A(e, "getLabel") is string gl) l.Add($"label={Call(gl, c)}");
			if (A(e, "getPressed") is string gp) l.Add($"pressed={Call(gp, c)}");
			if (A(e, "getSelectedItemIndex") is string gs && Call(gs, c) is int i) l.Add($"selected={i}" + (i >= 0 && Label(e, i) is string t ? $" ({t})" : ""));
			if (A(e, "getEnabled") is string ge) l.Add($"enabled={Call(ge, c)}");
			if (A(e, "getVisible") is string gv) l.Add($"visible={Call(gv, c)}");
			return string.Join(", ", l);
		}

		/// <summary>Calls the add-in's public method of that name; a failure is printed and gives null.</summary>
		object Call(string name, params object[] args)
		{
			var m = addIn.GetType().GetMethod(name);
			if (m == null) return Fail($"{name}: no such callback") ? null : null;
			try { return m.Invoke(addIn, args); }
			catch (Exception ex) { Console.WriteLine($"[ribbon] {name}: {(ex.InnerException ?? ex).Message}"); return null; }
		}
	}
}
