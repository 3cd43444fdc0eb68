/*
 * Sample data shape for the file list designer that matches the runtime bindings. It offers
 * ListViewSource.View for the item list, and wraps Pin and Favorite in an object with Value so
 * paths such as Pin.Value resolve the same way as on FileItem.
 */
using System.Windows.Media;
using System.Collections.Generic;

namespace East.WordTalker.Pane
{
    internal class FileListPanelDesignData
    {
        public class ListViewSourceData
        {
            public List<Item> View { get; set; }
        }
        public class Item
        {
            public ImageSource Icon { get; set; }
            public string Name { get; set; }
            public string Path { get; set; }
            public int Rate { get; set; }
            public Property<bool> Pin { get; } = new Property<bool>();
            public Property<bool> Favorite { get; } = new Property<bool>();
            public bool Recent { get; set; }
        }
        public class Property<T>
        {
            public T Value { get; set; }
        }

        public ListViewSourceData ListViewSource { get; } = new ListViewSourceData();
    }
}
