/*
 * Data holder for a book's catalogue details, with every field kept as a string, numbers, dates
 * and prices included. It sets no values and has no behaviour, so any parsing or formatting is
 * left to whoever reads it.
 */
namespace East.WordTalker.AccessReading
{
	public class BookDetailInfo
	{
		public string Title { get; set; }
		public string Publisher { get; set; }
		public string Author { get; set; }
		public string SchoolType { get; set; }
		public string GradeId { get; set; }
		public string SubjectId { get; set; }
		public string Mark { get; set; }
		public string AuthorizedYear { get; set; }
		public string Format { get; set; }
		public string NumberOfPages { get; set; }
		public string Price { get; set; }
		public string DateOfPublication { get; set; }
		public string Isbn { get; set; }
		public string Language { get; set; }
		public string OriginalTitle { get; set; }
		public string Issn { get; set; }
		public string SeriesTitle { get; set; }
		public string Notes { get; set; }
		public string Grade { get; set; }
		public string Subject { get; set; }
	}
}
