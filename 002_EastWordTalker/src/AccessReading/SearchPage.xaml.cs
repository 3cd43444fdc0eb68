/*
 * Code-behind that only loads the XAML of the search page.
 */
namespace East.WordTalker.AccessReading
{
	public partial class SearchPage
	{
		public SearchPage()
		{
			InitializeComponent();
		}
	}
}
