namespace East.WordTalker.Preferences
{
	/// <summary>
	/// Typed name-value store; GetProvider returns another provider for a name.
	/// </summary>
	public interface IPreferenceValueProvider
	{
		T GetValue<T>(string name, T defaultValue);
		void SetValue<T>(string name, T value);
		IPreferenceValueProvider GetProvider(string name);
	}
}
