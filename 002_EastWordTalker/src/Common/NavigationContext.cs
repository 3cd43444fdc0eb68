/*
 * Keeps the shown page and a stack of earlier pages. Navigate pushes the current page, so GoBack
 * returns to the same page instance with its DataContext, and nothing is pushed on the first
 * navigation.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Reactive.Bindings;

namespace East.WordTalker.Common
{
	/// <summary>
	/// フレームに表示するページと、戻り先のページの履歴を持ちます。
	/// </summary>
	public class NavigationContext
	{
		readonly Stack<Page> history = new Stack<Page>();

		public ReactiveProperty<Page> CurrentPage { get; } = new ReactiveProperty<Page>();

		public ReactiveProperty<bool> Loading { get; } = new ReactiveProperty<bool>();

		/// <summary>
		/// 現在のページを履歴に積み、新しいページを表示します。
		/// </summary>
		public void Navigate(IPageContext context)
		{
			if (this.CurrentPage.Value != null)
			{
				this.history.Push(this.CurrentPage.Value);
			}
			this.CurrentPage.Value = context.CreatePage();
		}

		/// <summary>
		/// 前のページに戻ります。
		/// </summary>
		public void GoBack()
		{
			// With an empty history, the current page stays.
			if (this.history.Count > 0)
			{
				this.CurrentPage.Value = this.history.Pop();
			}
		}
	}
}
