/*
 * Anything that can build the WPF page it backs.
 */
using System.Windows.Controls;
namespace East.WordTalker.Common
{
	public interface IPageContext
	{
		Page CreatePage();
	}

}
