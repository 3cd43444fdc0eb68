/*
 * One-way converter that returns Then when the bound value's string form equals EqualsTo's string
 * form, and Else otherwise. EqualsTo, Then and Else are dependency properties, which is why the
 * class derives from DependencyObject.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace East.WordTalker.ViewHelper
{
    internal class EqualsConverter : DependencyObject, IValueConverter
    {
        public static readonly DependencyProperty EqualsToProperty =
            DependencyProperty.Register("EqualsTo", typeof(object), typeof(EqualsConverter));

        public static readonly DependencyProperty ThenProperty =
            DependencyProperty.Register("Then", typeof(object), typeof(EqualsConverter));

        public static readonly DependencyProperty ElseProperty =
            DependencyProperty.Register("Else", typeof(object), typeof(EqualsConverter));

        public object EqualsTo
        {
            get { return GetValue(EqualsToProperty); }
            set { SetValue(EqualsToProperty, value); }
        }

        public object Then
        {
            get { return GetValue(ThenProperty); }
            set { SetValue(ThenProperty, value); }
        }

        public object Else
        {
            get { return GetValue(ElseProperty); }
            set { SetValue(ElseProperty, value); }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object equalsTo = EqualsTo;

            // With no EqualsTo set, the binding gets UnsetValue rather than Else.
            if (equalsTo == null)
                return DependencyProperty.UnsetValue;

            // Comparing strings lets different types match: an int 3 and the string "3" both give
            // "3"; a null value gives a null string, so Else is returned.
            return equalsTo.ToString() == value?.ToString() ? Then : Else;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
