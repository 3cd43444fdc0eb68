/*
 * Reads display strings from this assembly's attributes: title, description (exposed as Edition),
 * assembly version and file version. Each attribute-based value is null when its attribute is
 * absent.
 */
using System.Reflection;

namespace East.WordTalker.Common
{
	/// <summary>
	/// アドインのアセンブリ属性から表示用の情報を取得します。
	/// </summary>
	public static class AddInInfo
	{
		static readonly Assembly assembly = typeof(AddInInfo).Assembly;

		public static string Title => assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;

		public static string Edition => assembly.GetCustomAttribute<AssemblyDescriptionAttribute>()?.Description;

		public static string Version => assembly.GetName().Version.ToString();

		public static string FileVersion => assembly.GetCustomAttribute<AssemblyFileVersionAttribute>()?.Version;
	}
}
