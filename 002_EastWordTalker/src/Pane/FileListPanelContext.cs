/*
 * Base panel context that exposes a CollectionViewSource and keeps its last sort description in
 * step with the selected FileOrder. Rate sorts descending; every other order sorts ascending by
 * the property named like the enum member.
 */
using System;
using Reactive.Bindings;
using System.Windows.Data;
using System.Linq;

namespace East.WordTalker.Pane
{
    internal class FileListPanelContext
    {
        public CollectionViewSource ListViewSource { get; } = new CollectionViewSource();
        public ReactiveProperty<FileOrder> SelectedOrder { get; } = new ReactiveProperty<FileOrder>(FileOrder.Rate);

        public FileListPanelContext()
        {
            ListViewSource.SortDescriptions.Add(new System.ComponentModel.SortDescription("Rate", System.ComponentModel.ListSortDirection.Descending));
            SelectedOrder.Subscribe(order =>
                {
                    // Only the last description is replaced, so descriptions a subclass puts in
                    // front stay in place. The constructor adds one beforehand because this
                    // subscription fires at once with Rate and needs an entry to remove.
                    ListViewSource.SortDescriptions.Remove(ListViewSource.SortDescriptions.Last());

                    if (order == FileOrder.Rate)
                    {
                        ListViewSource.SortDescriptions.Add(new System.ComponentModel.SortDescription(order.ToString(), System.ComponentModel.ListSortDirection.Descending));
                    }
                    else
                    {
                        ListViewSource.SortDescriptions.Add(new System.ComponentModel.SortDescription(order.ToString(), System.ComponentModel.ListSortDirection.Ascending));
                    }
                });
        }
    }
}
