/*
 * One-way converter that shows a MeCabFeature as its ToString text. Other values, including null,
 * become null, and converting back throws, so any binding that uses it must be one-way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DictionaryLib.Dictionary;

namespace DictionaryLib.Controls {
	[ValueConversion(typeof(MeCabFeature), typeof(string))]
	class FeatureDisplayConverter : DependencyObject, IValueConverter {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			var feature = value as MeCabFeature;

			if (feature == null) {
				return null;
			} else {
				return feature.ToString();
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}
	}
}
