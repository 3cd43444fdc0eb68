/*
 * Classes of a character in Word text, with fixed values 0 to 7.
 */
namespace East.WordTalker.Core
{
	public enum WordCharType
	{
		Charactor = 0,
		WhiteSpace = 1,
		EndControl = 2,
		OtherControl = 3,
		PhoneticGuide = 4,
		TypeSetting = 5,
		EnclosedCharactor = 6,
		Shape = 7,
	}
}
