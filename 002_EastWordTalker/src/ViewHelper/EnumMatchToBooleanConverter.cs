/*
 * Turns an enum value into true when it equals the member named by the converter parameter, and
 * turns true back into that member; false returns Binding.DoNothing, so the source is left
 * unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace East.WordTalker.ViewHelper
{
    public class EnumMatchToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string checkValue = parameter as string;
            if (checkValue == null)
                return DependencyProperty.UnsetValue;

            // Values that are not defined members, such as flag combinations, give UnsetValue; a
            // parameter that names no member makes Enum.Parse throw.
            if (!Enum.IsDefined(value.GetType(), value))
                return DependencyProperty.UnsetValue;

            return Enum.Parse(value.GetType(), checkValue).Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string checkValue = parameter as string;
            if (checkValue == null)
                return DependencyProperty.UnsetValue;

            if ((bool)value)
                return Enum.Parse(targetType, checkValue);

            return Binding.DoNothing;
        }
    }
}
