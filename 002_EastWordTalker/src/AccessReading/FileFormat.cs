/*
 * File format passed to SearchBook; the search page always asks for Docx.
 */
namespace East.WordTalker.AccessReading
{
	public enum FileFormat
	{
		All = 0,
		Docx = 1,
		Epub = 2,
	}
}
