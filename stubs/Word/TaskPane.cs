// Stand-in for the VSTO add-in runtime (Microsoft.Office.Tools), written from the add-in's calls: task panes hold a
// control for a Word window; with no screen, showing or hiding one is printed as one "[word] " line.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Office.Tools
{
	public class CustomTaskPane
	{
		bool visible;
		internal CustomTaskPane(UserControl control, string title) { Control = control; Title = title; }
		public UserControl Control { get; }
		public string Title { get; }
		public bool Visible
		{
			get => visible;
			set { if (visible != value) System.Console.WriteLine($"[word] task pane \"{Title}\" " + ((visible = value) ? "shown" : "hidden")); }
		}
	}

	public class CustomTaskPaneCollection : List<CustomTaskPane>
	{
		public CustomTaskPane Add(UserControl control, string title, object window = null)
		{
			var p = new CustomTaskPane(control, title);
			base.Add(p);
			return p;
		}
	}
}
