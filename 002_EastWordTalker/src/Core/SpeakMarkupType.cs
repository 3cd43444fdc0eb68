/*
 * Speech markup kinds; values run in declaration order from Break at 0.
 */
namespace East.WordTalker.Core
{
	public enum SpeakMarkupType
	{
		Break,
		Shape,
		PhoneticGuide,
		MorphAnal,
		Space,
		Brackets,
		Alphabetical,
		Symbol,
		Voice,
	}
}
