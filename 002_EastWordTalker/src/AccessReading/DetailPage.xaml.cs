namespace East.WordTalker.AccessReading
{
	public partial class DetailPage
	{
		/// <summary>
		/// Bound to DetailContext by the navigation context.
		/// </summary>
		public DetailPage()
		{
			InitializeComponent();
		}
	}
}
