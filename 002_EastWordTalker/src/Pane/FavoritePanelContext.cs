/*
 * Backs the favorites panel. It shows the shared UserSettings.Default.Items list, filtered to
 * items whose Favorite is true. AddFavoriteCommand adds the active document, and
 * DropFavoritesCommand accepts dropped Word files. Both add through
 * UserSettings.Default.AddFavorite, and the live filter carries the flag change into the view.
 */
using East.WordTalker.Common;
using East.WordTalker.ViewHelper;
using System;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Data;

namespace East.WordTalker.Pane
{
    class FavoritePanelContext : FileListPanelContext
    {
        public DelegateCommand<DragEventArgs> DropFavoritesCommand { get; }
        public Reactive.Bindings.ReactiveCommand AddFavoriteCommand { get; } = new Reactive.Bindings.ReactiveCommand();

        public FavoritePanelContext()
        {
            ListViewSource.Source = UserSettings.Default.Items;
            ListViewSource.Filter += ListViewSource_Filter;
            // Live filtering on Favorite.Value re-runs the filter when an item's flag changes, so
            // toggling a favorite shows or hides it without a manual refresh.
            ListViewSource.LiveFilteringProperties.AddRange(new[] { "Favorite.Value" });
            ListViewSource.IsLiveFilteringRequested = true;

            AddFavoriteCommand.Subscribe(_ =>
            {
                var path = Globals.ThisAddIn.Application.ActiveDocument.FullName;
                // A document that has never been saved has no file at FullName, so it is refused
                // with a prompt to save first.
                if (File.Exists(path))
                {
                    UserSettings.Default.AddFavorite(path);
                }
                else
                {
                    var saveGuide = string.Format("'{0}'をお気に入りに追加できません。保存してから再度お試しください。", path);
                    MessageBox.Show(saveGuide, Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            });
            this.DropFavoritesCommand = new DelegateCommand<DragEventArgs>(DropFavorites, CanDropFavorites);
        }

        private void ListViewSource_Filter(object sender, FilterEventArgs e)
        {
            var item = e.Item as FileItem;
            if (item != null)
            {
                e.Accepted = item.Favorite.Value;
            }
        }

        private void DropFavorites(DragEventArgs e)
        {
            var paths = e.Data.GetData(System.Windows.DataFormats.FileDrop) as string[];
            if (paths != null)
            {
                // Each path is checked separately here, but CanDropFavorites has already required
                // all of them to pass.
                paths.Where(path => File.Exists(path) && (Path.GetExtension(path) == ".docx" || Path.GetExtension(path) == ".doc")).ToList().ForEach(path => UserSettings.Default.AddFavorite(path));
                e.Handled = true;
            }
        }

        private bool CanDropFavorites(DragEventArgs e)
        {
            var paths = e.Data.GetData(System.Windows.DataFormats.FileDrop) as string[];
            if (paths != null)
            {
                // The drop is allowed only if every dropped path exists and its extension is
                // exactly ".docx" or ".doc". One folder or other file blocks the whole drop, and
                // the comparison is case-sensitive.
                return paths.All(path => File.Exists(path) && (Path.GetExtension(path) == ".docx" || Path.GetExtension(path) == ".doc"));
            }
            return false;
        }
    }
}
