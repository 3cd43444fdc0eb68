/*
 * Represents one document entry in the file lists and exposes the commands its list row binds to.
 * It keeps the path, its file name and icon, a rate value, and the pin, favorite and recent flags.
 * Pin changes are made both on the item and in UserSettings.Default.Pins. Favorite and recent-list
 * changes go to UserSettings.Default methods, and opening goes to Globals.ThisAddIn.
 */
using East.WordTalker.Common;
using Reactive.Bindings;
using System;
using System.IO;
using System.Reactive.Disposables;
using System.Windows;

namespace East.WordTalker.Pane
{
    public class FileItem
    {
        public System.Windows.Media.ImageSource Icon { get; set; }

        public string Name { get; set;}

        public string Path { get; set; }

        public int Rate { get; set; }

        public ReactiveProperty<bool> Pin { get; }

        public ReactiveProperty<bool> Favorite { get; }

        public bool Recent { get; set; } // 履歴への表示

        public ReactiveCommand SetPinCommand { get; } = new ReactiveCommand();

        public ReactiveCommand RemovePinCommand { get; } = new ReactiveCommand();

        public ReactiveCommand SetFavoriteCommand { get; } = new ReactiveCommand();

        public ReactiveCommand RemoveFavoriteCommand { get; } = new ReactiveCommand();

        public ReactiveCommand OpenFileCommand { get; } = new ReactiveCommand();

        public ReactiveCommand OpenNewWindowCommand { get; } = new ReactiveCommand();

        public ReactiveCommand OpenCopyFileCommand { get; } = new ReactiveCommand();

        public ReactiveCommand CopyPathCommand { get; } = new ReactiveCommand();

        public ReactiveCommand RemoveCommand { get; } = new ReactiveCommand();

        public ReactiveCommand RemoveUnpinnedCommand { get; } = new ReactiveCommand();

        public FileItem(string path, int rate, bool favorite, bool pin, bool recent)
        {
            this.Icon = Images.GetIconImage(path);
            // Name is the last path segment, e.g. "C:\docs\report.docx" gives "report.docx".
            this.Name = System.IO.Path.GetFileName(path);
            this.Path = path;
            this.Rate = rate;
            // Pin and Favorite are reactive so bound views and live filters see changes.
            // RaiseLatestValueOnSubscribe gives a new subscriber the current value at once, and
            // DistinctUntilChanged skips the notification when the same value is set again.
            this.Pin = new ReactiveProperty<bool>(pin, ReactivePropertyMode.RaiseLatestValueOnSubscribe | ReactivePropertyMode.DistinctUntilChanged);
            this.Favorite = new ReactiveProperty<bool>(favorite, ReactivePropertyMode.RaiseLatestValueOnSubscribe | ReactivePropertyMode.DistinctUntilChanged);
            this.Recent = recent;

            SetPinCommand.Subscribe(_ =>
            {
                this.Pin.Value = true;
                // Removing before adding keeps a single entry for the path when it was already
                // pinned.
                UserSettings.Default.Pins.Remove(this.Path);
                UserSettings.Default.Pins.Add(this.Path);
            });
            RemovePinCommand.Subscribe(_ =>
            {
                this.Pin.Value = false;
                UserSettings.Default.Pins.Remove(this.Path);
            });

            SetFavoriteCommand.Subscribe(_ =>
            {
                // Unlike the pin command, this does not set Favorite.Value; the path must exist on
                // disk before it is handed to UserSettings.Default.AddFavorite.
                if (File.Exists(this.Path))
                {
                    UserSettings.Default.AddFavorite(this.Path);
                }
                else
                {
                    var saveGuide = string.Format("'{0}'をお気に入りに追加できません。保存してから再度お試しください。", path);
                    MessageBox.Show(saveGuide, Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            });
            RemoveFavoriteCommand.Subscribe(_ =>
            {
                UserSettings.Default.RemoveFavorite(path);
            });

            OpenFileCommand.Subscribe(_ =>
            {
                Globals.ThisAddIn.OpenFile(this.Path, false);
            });
            OpenNewWindowCommand.Subscribe(_ =>
            {
                // The second argument is true only for the new-window command.
                Globals.ThisAddIn.OpenFile(this.Path, true);
            });
            OpenCopyFileCommand.Subscribe(_ =>
            {
                Globals.ThisAddIn.OpenFileAsCopy(this.Path);
            });
            CopyPathCommand.Subscribe(_ =>
            {
                Clipboard.SetText(this.Path);
            });
            RemoveCommand.Subscribe(_ =>
            {
                UserSettings.Default.RemoveRecentFile(this.Path);
            });
            RemoveUnpinnedCommand.Subscribe(_ =>
            {
                // Acts on the whole recent list, not only on this item.
                UserSettings.Default.RemoveUnpinRecentFiles();
            });
        }
    }

}
