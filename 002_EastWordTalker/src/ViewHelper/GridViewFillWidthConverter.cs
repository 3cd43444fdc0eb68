/*
 * Gives the width left for the last GridView column: the ListView's ActualWidth minus the widths
 * of all the other columns. For example, 500 minus 100 and 150 gives 250.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace East.WordTalker.ViewHelper
{
    public class GridViewFillWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var listView = value as ListView;
            if (listView == null) throw new ArgumentException("TargetValueにはListViewを指定してください。");
            var gridView = listView.View as GridView;
            if (gridView == null) throw new ArgumentException("ListViewのViewにGridViewが指定されていません。");

            double width = 0;
            // The last column is skipped. An auto-sized column has Width NaN, which makes the
            // result NaN, and a narrow list can give a negative width.
            for (int i = 0; i < gridView.Columns.Count - 1; i++) width += gridView.Columns[i].Width;
            return listView.ActualWidth - width;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
