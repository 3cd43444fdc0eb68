/*
 * Shows the shared UserSettings items that are marked recent, grouped by pin state and sorted
 * pinned-first, then by Rate descending. Filtering, grouping and sorting are live, so changes to
 * Recent, Pin.Value or Rate update the list without a refresh.
 */
using Reactive.Bindings;
using System.Windows.Data;
using East.WordTalker.Common;

namespace East.WordTalker.Pane
{
    internal class RecentFilePanelContext : FileListPanelContext
    {
        public RecentFilePanelContext()
        {
            ListViewSource.Source = UserSettings.Default.Items;
            ListViewSource.Filter += ListViewSource_Filter;
            ListViewSource.LiveFilteringProperties.AddRange("Recent");
            ListViewSource.IsLiveFilteringRequested = true;
            ListViewSource.GroupDescriptions.Add(new PropertyGroupDescription("Pin.Value"));
            ListViewSource.LiveGroupingProperties.AddRange("Pin.Value");
            ListViewSource.IsLiveGroupingRequested = true;
            // The base constructor has already added a Rate sort and subscribed to SelectedOrder.
            // Clearing here puts Pin.Value first, so a later order change swaps only the trailing
            // entry.
            ListViewSource.SortDescriptions.Clear();
            ListViewSource.SortDescriptions.Add(new System.ComponentModel.SortDescription("Pin.Value", System.ComponentModel.ListSortDirection.Descending));
            ListViewSource.SortDescriptions.Add(new System.ComponentModel.SortDescription("Rate", System.ComponentModel.ListSortDirection.Descending));
            ListViewSource.LiveSortingProperties.AddRange("Pin.Value", "Rate");
            ListViewSource.IsLiveSortingRequested = true;
        }

        private void ListViewSource_Filter(object sender, FilterEventArgs e)
        {
            if (e.Item is FileItem item)
            {
                // Items that are not FileItem keep the default Accepted value of true.
                e.Accepted = item.Recent;
            }
        }
    }
}
