/*
 * Adds items to a collection one by one, and blocks on a task for its result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace East.WordTalker.Common
{
	/// <summary>
	/// コレクションとタスクの拡張メソッドです。
	/// </summary>
	public static class Extensions
	{
		public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			foreach (var item in items)
			{
				collection.Add(item);
			}
		}

		public static void AddRange<T>(this ICollection<T> collection, params T[] items)
		{
			// The cast picks the enumerable overload; without it, this call would resolve to
			// itself and recurse.
			collection.AddRange((IEnumerable<T>)items);
		}

		/// <summary>
		/// タスクの完了を待って結果を返します。失敗した場合は内側の例外を送出します。
		/// </summary>
		public static T WaitAndResult<T>(this Task<T> task)
		{
			return task.GetAwaiter().GetResult();
		}
	}
}
