/*
 * Holds the single shared list of files shown in the file panels, together with the persisted
 * Favorites and Pins path lists. Favorites and Pins are loaded from AddInPreference at
 * construction and written back in full on every change. Each new or reopened file gets a Rate
 * above the current maximum, so sorting by Rate descending puts it first. A favourite stays listed
 * when it leaves the recent files.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using East.WordTalker.Common;
using East.WordTalker.Preferences;

namespace East.WordTalker.Pane
{
    internal class UserSettings
    {
        public ObservableCollection<string> Favorites { get; } = new ObservableCollection<string>();
        public ObservableCollection<string> Pins { get; } = new ObservableCollection<string>();
        public ObservableCollection<FileItem> Items { get; } = new ObservableCollection<FileItem>();
        private UserSettings()
        {
            // Missing files and duplicate paths are dropped on load. The change handlers are
            // attached afterwards, so loading does not write back.
            Favorites.AddRange(AddInPreference.CurrentUser.FavoriteDocuments.Where(path => File.Exists(path)).Distinct());
            Pins.AddRange(AddInPreference.CurrentUser.PinnedDocuments.Where(path => File.Exists(path)).Distinct());
            Favorites.CollectionChanged += Favorites_CollectionChanged;
            Pins.CollectionChanged += Pins_CollectionChanged;

            int rate = 0;
            // Favorites get rates 1..n in stored order; for example [a, b, c] gives 1, 2, 3, so
            // the last stored favourite ranks highest.
            Items.AddRange(Favorites.Select(path => new FileItem(path, ++rate, true, Pins.Contains(path), false)));
        }

        public void AddFavorite(string path)
        {
            // Removing first moves an existing path to the end instead of duplicating it.
            Favorites.Remove(path);
            Favorites.Add(path);

            var item = Items.FirstOrDefault(e => e.Path == path);
            if (item == null)
            {
                // The nullable Max yields null on an empty list, so the first item gets rate 1.
                int maxRate = Items.Max(e => (int?)e.Rate).GetValueOrDefault();
                Items.Add(new FileItem(path, maxRate + 1, true, false, false));
            }
            else
            {
                item.Favorite.Value = true;
            }
        }

        public void RemoveFavorite(string path)
        {
            Favorites.Remove(path);

            var item = Items.FirstOrDefault(e => e.Path == path);
            if (item != null)
            {
                item.Favorite.Value = false;
            }
        }

        public void AddRecentFiles(IEnumerable<string> recentFiles)
        {
            foreach (var path in recentFiles)
            {
                try
                {
                    AddRecentFile(path);
                }
                catch (Exception ex)
                {
                    AddInTrace.TraceWarning(ex);
                }
            }
        }

        public void AddRecentFile(string path)
        {
            int maxRate = Items.Max(e => (int?)e.Rate).GetValueOrDefault();
            var item = Items.FirstOrDefault(e => e.Path == path);
            if (item == null)
            {
                item = new FileItem(path, maxRate + 1, Favorites.Contains(path), Pins.Contains(path), true);
            }
            else
            {
                // An item already at the top rate keeps it, and a lower one moves above all
                // others; for example, with rates 3 and 5 and the item at 3, it becomes 6.
                if (item.Rate < maxRate)
                {
                    item.Rate = maxRate + 1;
                }
                item.Recent = true;
                // Removing and re-adding moves the item to the end and raises collection events
                // for the views.
                Items.Remove(item);
            }
            Items.Add(item);
        }

        public void RemoveRecentFile(string path)
        {
            var item = Items.FirstOrDefault(e => e.Path == path);
            if (item != null)
            {
                this.RemoveFromRecent(item);
                // Removing a file from recent also unpins it.
                Pins.Remove(item.Path);
            }
        }

        public void RemoveUnpinRecentFiles()
        {
            // ToList takes a snapshot because RemoveFromRecent changes Items during the loop.
            foreach (var item in Items.Where(e => e.Recent && !e.Pin.Value).ToList())
            {
                this.RemoveFromRecent(item);
            }
        }

        private void RemoveFromRecent(FileItem item)
        {
            Globals.ThisAddIn.DeleteRecentFile(item.Path);
            Items.Remove(item);
            // A favourite stays listed as a favourite only; adding it back lets the lists see
            // the change.
            item.Recent = false;
            if (item.Favorite.Value)
            {
                Items.Add(item);
            }
        }

        void Favorites_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every change rewrites the whole stored list, skipping empty paths and files that no
            // longer exist.
            AddInPreference.CurrentUser.FavoriteDocuments = Favorites.Where(path => !string.IsNullOrEmpty(path) && File.Exists(path)).ToArray();
        }

        void Pins_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            AddInPreference.CurrentUser.PinnedDocuments = Pins.Where(path => !string.IsNullOrEmpty(path) && File.Exists(path)).ToArray();
        }

        /// <summary>
        /// Created once when the type is first used. The constructor is private, so this is the
        /// only instance.
        /// </summary>
        public static UserSettings Default { get; } = new UserSettings();
    }
}
