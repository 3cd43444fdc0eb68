/*
 * Ribbon layout choice, Simple (0) or Full (1).
 */
namespace East.WordTalker.Preferences
{
	public enum RibbonMode
	{
		Simple = 0,
		Full = 1,
	}
}
