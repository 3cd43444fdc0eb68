namespace East.WordTalker.AccessReading
{
	/// <summary>
	/// One entry of the service's grade list; the search sends GradeId.
	/// </summary>
	public class Grade
	{
		public string GradeId { get; set; }
		public string GradeName { get; set; }
	}
}
