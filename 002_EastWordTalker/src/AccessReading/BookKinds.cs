/*
 * Book kind passed to the search; SearchContext starts at All.
 */
namespace East.WordTalker.AccessReading
{
	public enum BookKinds
	{
		All = 0,
		Textbook = 1,
	}
}
