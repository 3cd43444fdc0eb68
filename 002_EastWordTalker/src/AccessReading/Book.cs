/*
 * Data holder for one search result; SearchContext fills Grade from GradeId after each search.
 */
namespace East.WordTalker.AccessReading
{
	public class Book
	{
		public string BookId { get; set; }
		public string Publisher { get; set; }
		public string Title { get; set; }
		public string Subject { get; set; }
		public string GradeId { get; set; }
		public string PassYear { get; set; }
		public bool HasBookFiles { get; set; }
		public string Grade { get; set; }
	}
}
