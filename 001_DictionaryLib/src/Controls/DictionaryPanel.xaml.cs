/*
 * Code-behind for a panel that edits a user dictionary. Items is the observable list bound to
 * WordList and is what every command edits. Load fills it from a UserDictionary, Save writes it
 * back, and the handlers filter, add, delete, edit or merge entries. dic.WordList is synchronized
 * with Items only in Load and Save, so the two may differ in between.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using DictionaryLib.Dictionary;

namespace DictionaryLib.Controls
{
    /// <summary>
    /// DictionaryPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class DictionaryPanel : UserControl
    {
        /// <summary>
        /// Save uses this dictionary until Load replaces it.
        /// </summary>
        UserDictionary dic = new UserDictionary("user.csv", Encoding.GetEncoding(932));
        public ObservableCollection<WordInfo> Items { get; } = new ObservableCollection<WordInfo>();

        public DictionaryPanel()
        {
            this.InitializeComponent();
            this.WordList.ItemsSource = this.Items;
        }

        public void Load(string path, Encoding encoding)
        {
            dic = new UserDictionary(path, encoding);
            this.Items.Clear();
            this.Items.AddRange(dic.WordList);
        }

        public void Save()
        {
            // The dictionary's list is rebuilt from Items before Save and Export are called.
            dic.WordList.Clear();
            dic.WordList.AddRange(Items);
            dic.Save();
            dic.Export();
        }

        /// <summary>
        /// 他の辞書情報をマージします
        /// </summary>
        public void Marge(System.Collections.Generic.List<WordInfo> collection)
        {
            foreach (WordInfo item in collection)
            {
                // Entries missing any of the four key fields are skipped.
                if (string.IsNullOrEmpty(item.OriginalWord) ||
                    string.IsNullOrEmpty(item.Word) ||
                    string.IsNullOrEmpty(item.Yomi) ||
                    string.IsNullOrEmpty(item.SpeechYomi))
                {
                    continue;
                }

                // A match needs all four key fields to be equal, and the search is linear in Items
                // for each merged entry.
                WordInfo existing = Items.FirstOrDefault(e =>
                    e.OriginalWord == item.OriginalWord
                    && e.Word == item.Word
                    && e.Yomi == item.Yomi
                    && e.SpeechYomi == item.SpeechYomi);

                if (existing == null)
                {
                    // The caller's object itself gets a new Id and is added. A later duplicate in
                    // the same collection therefore matches it and overwrites its features and
                    // note.
                    item.Id = Guid.NewGuid();
                    Items.Add(item);
                    continue;
                }

                // An existing entry keeps its Id and key fields; only the features and note are
                // taken from the merged entry.
                existing.Feature1 = item.Feature1;
                existing.Feature2 = item.Feature2;
                existing.Feature3 = item.Feature3;
                existing.Feature4 = item.Feature4;
                existing.Note = item.Note;
            }
        }

        private void FilterCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var view = CollectionViewSource.GetDefaultView(this.Items);
            var keyword = this.Keyword.Text;

            if (string.IsNullOrEmpty(keyword))
            {
                view.Filter = null;
                return;
            }

            // The keyword is captured here, so edits to the text box take effect only when the
            // command runs again. Contains is ordinal and case-sensitive.
            view.Filter = obj =>
            {
                if (!(obj is WordInfo info))
                {
                    return true;
                }

                return info.Word?.Contains(keyword) == true
                    || info.OriginalWord?.Contains(keyword) == true
                    || info.Yomi?.Contains(keyword) == true
                    || info.SpeechYomi?.Contains(keyword) == true;
            };
        }

        private void AddNewCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var dialog = new EditDicEntryDialog
            {
                Owner = Window.GetWindow(this),
                DataContext = new UserDicEntryContext(),
            };

            // Only a true dialog result adds the entry; cancelling or closing leaves Items
            // unchanged.
            if (dialog.ShowDialog() == true)
            {
                Items.Add(((UserDicEntryContext)dialog.DataContext).ToWordInfo());
            }
        }

        private void DeleteCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (WordList.SelectedItem is WordInfo item)
            {
                this.Items.Remove(item);
            }
        }

        private void EditCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (WordList.SelectedItem is WordInfo info)
            {
                var entry = new UserDicEntryContext(info);
                var dialog = new EditDicEntryDialog
                {
                    Owner = Window.GetWindow(this),
                    Icon = Window.GetWindow(this).Icon,
                    DataContext = entry,
                };

                if (dialog.ShowDialog() == true)
                {
                    // The item at the same position is replaced by a new WordInfo that carries the
                    // original Id, so the list raises a replace notification instead of the old
                    // object being changed.
                    this.Items[Items.IndexOf(info)] = entry.ToWordInfo();
                }
            }
        }
    }
}
