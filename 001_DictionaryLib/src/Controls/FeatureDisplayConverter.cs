using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DictionaryLib.Dictionary;

namespace DictionaryLib.Controls {
	[ValueConversion(typeof(object), typeof(bool))]
	class FeatureDisplayConverter : DependencyObject, IValueConverter {
		/// <summary>
		/// Any value that is not a MeCabFeature, null included, shows as null.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			var t = value as MeCabFeature;

			if (t == null) {
				return null;
			} else {
				return t.ToString();
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			// The binding is one-way only.
			throw new NotSupportedException();
		}
	}
}
