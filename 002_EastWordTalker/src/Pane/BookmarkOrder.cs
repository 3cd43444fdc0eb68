using System.ComponentModel.DataAnnotations;

namespace East.WordTalker.Pane
{
	/// <summary>
	/// Bookmark sort order; each member carries a Japanese display label.
	/// </summary>
	public enum BookmarkOrder
	{
		[Display(Name = "名前順")]
		Name = 0,

		[Display(Name = "挿入されている順")]
		Start = 1,
	}
}
