/*
 * Returns the calling member's name, which the compiler fills in through CallerMemberName unless
 * an argument is passed.
 */
using System.Runtime.CompilerServices;

namespace East.WordTalker.Common
{
	/// <summary>
	/// 呼び出し元の情報を取得します。
	/// </summary>
	public static class Reflection
	{
		/// <summary>
		/// 呼び出し元のメソッド名（プロパティではプロパティ名）を取得します。
		/// </summary>
		public static string GetCurrentMethodName([CallerMemberName] string name = null)
		{
			return name;
		}
	}
}
