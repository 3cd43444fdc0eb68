// Stand-in for Word's object model (Microsoft.Office.Interop.Word): the enumerations its callers name, with Word's
// names and values.
namespace Microsoft.Office.Interop.Word
{
	public enum WdColor { wdColorAutomatic = -16777216, wdColorBlack = 0, wdColorWhite = 16777215 }
	public enum WdUnits { wdCharacter = 1 }
	public enum WdInformation { wdActiveEndPageNumber = 3 }
	public enum WdCollapseDirection { wdCollapseEnd = 0, wdCollapseStart = 1 }
	public enum WdFieldType { wdFieldEmpty = -1, wdFieldFormula = 49 }
	public enum WdWordDialog { wdDialogPhoneticGuide = 986 }
	public enum WdPhoneticGuideAlignmentType
	{
		wdPhoneticGuideAlignmentCenter = 0, wdPhoneticGuideAlignmentZeroOneZero = 1, wdPhoneticGuideAlignmentOneTwoOne = 2,
		wdPhoneticGuideAlignmentLeft = 3, wdPhoneticGuideAlignmentRight = 4, wdPhoneticGuideAlignmentRightVertical = 5
	}
}
