using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using System.Linq;
using System.Collections.Specialized;

namespace East.WordTalker.Pane
{
  public partial class RecentFilePanel : UserControl
  {
    /// <summary>
    /// Panel listing recent files; its view sorts items so that pinned entries are kept apart from
    /// unpinned ones.
    /// </summary>
    public RecentFilePanel()
    {
      InitializeComponent();
      DataContext = new RecentFilePanelContext();
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      // Subscribed on load and removed on unload so the shared settings collection does not keep a
      // closed panel alive.
      UserSettings.Default.Pins.CollectionChanged += Pins_CollectionChanged;
    }

    private void UserControl_Unloaded(object sender, RoutedEventArgs e)
    {
      UserSettings.Default.Pins.CollectionChanged -= Pins_CollectionChanged;
    }

    private void Pins_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (e.Action == NotifyCollectionChangedAction.Add && UserSettings.Default.Pins.Count == 1)
      {
        // The first pinned item is regarded as the last one for the group because it should be 
        // distinguished from unpinned items.

        // ReorderableStackPanel.LayoutTransform requires tricky handling during reordering in WPF. 
        // Instead we move dependent items to make it invisible.
        ICollectionView view = CollectionViewSource.GetDefaultView(list.ItemsSource);
        // Removing and re-adding the last sort description forces the view to re-sort; Last throws
        // if the view has no sort descriptions.
        SortDescription lastSort = view.SortDescriptions.Last();
        view.SortDescriptions.Remove(lastSort);
        view.SortDescriptions.Add(lastSort);
      }
    }
  }
}
