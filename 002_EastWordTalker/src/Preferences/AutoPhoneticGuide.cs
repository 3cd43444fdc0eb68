namespace East.WordTalker.Preferences
{
	/// <summary>
	/// Mode for automatic phonetic guides: Incremental (0) or Override (1).
	/// </summary>
	public enum AutoPhoneticGuide
	{
		Incremental = 0,
		Override = 1,
	}
}
