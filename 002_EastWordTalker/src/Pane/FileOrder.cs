using System.ComponentModel.DataAnnotations;

namespace East.WordTalker.Pane
{
	/// <summary>
	/// File list sort order, labelled in Japanese through Display attributes.
	/// </summary>
	enum FileOrder
	{
		[Display(Name = "最近使った順")]
		Rate = 0,
		[Display(Name = "ファイル名順")]
		Name = 1,
	}
}
