/*
 * Adds items to an ObservableCollection one at a time, raising one change notification per item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DictionaryLib.Controls {
	internal static class Extensions {
		/// <summary>
		///	RangeAddの代替
		/// </summary>
		public static void AddRange<T>(this ObservableCollection<T> collection , IEnumerable<T> items) {
			foreach (var t in items) {
				collection.Add(t);
			}
		}
	}
}
