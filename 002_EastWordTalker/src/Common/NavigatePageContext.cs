/*
 * Base for page view models: each CreatePage call makes a new TPage bound to this object, and
 * subclasses keep the navigation context.
 */
using System.Windows.Controls;

namespace East.WordTalker.Common
{
	/// <summary>
	/// <typeparamref name="TPage"/> を自身をデータコンテキストとして作るページのコンテキストです。
	/// </summary>
	public class NavigatePageContext<TPage> : IPageContext where TPage : Page, new()
	{
		protected readonly NavigationContext navigation;

		public NavigatePageContext(NavigationContext navigation)
		{
			this.navigation = navigation;
		}

		public Page CreatePage()
		{
			return new TPage { DataContext = this };
		}
	}
}
