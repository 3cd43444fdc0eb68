// Stand-in for Word's object model (Microsoft.Office.Interop.Word): the enumerations its callers name, with Word's
// names and values.
namespace Microsoft.Office.Interop.Word
{
	public enum WdColor { wdColorAutomatic = -16777216, wdColorBlack = 0, wdColorWhite = 16777215 }
	public enum WdUnits { wdCharacter = 1 }
	public enum WdInformation { wdActiveEndPageNumber = 3 }
	public enum WdCollapseDirection { wdCollapseStart = 1 }
	public enum WdFieldType { wdFieldFormula = 49 }
	public enum WdWordDialog { wdDialogPhoneticGuide = 986 }
	public enum WdPhoneticGuideAlignmentType
	{
		wdPhoneticGuideAlignmentCenter = 0, wdPhoneticGuideAlignmentOneTwoOne = 2
	}
}
