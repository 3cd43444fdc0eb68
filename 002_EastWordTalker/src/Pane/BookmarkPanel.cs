/*
 * Lists the active Word document's bookmarks in a side panel and lets the user jump to or delete
 * each one. BookmarkPanelContext wraps every bookmark in a BookmarkItem when it is constructed and
 * again on each reload, and re-sorts the default collection view whenever the chosen order
 * changes. Each item reads its display values from the Word bookmark when asked, and its commands
 * act on that bookmark. Deleting an item removes it from the owner's list directly instead of
 * reloading.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.ComponentModel;
using Reactive.Bindings;
using System.Reactive.Disposables;
using East.WordTalker.WordHelper;
using Microsoft.Office.Interop.Word;
using System.Windows.Controls;
using East.WordTalker.Common;

namespace East.WordTalker.Pane
{
    public class BookmarkPanelContext
    {
        public ObservableCollection<BookmarkItem> Items { get; } = new ObservableCollection<BookmarkItem>();
        public ReactiveProperty<BookmarkItem> SelectedItem { get; } = new ReactiveProperty<BookmarkItem>();
        public ReactiveProperty<BookmarkOrder> SelectedOrder { get; } = new ReactiveProperty<BookmarkOrder>();
        public ReactiveCommand ReloadCommand { get; } = new ReactiveCommand();
        public BookmarkPanelContext(Document document)
        {
            // ReactiveProperty raises its current value on subscribe, so the view is sorted once
            // at construction with the default order. The enum member's name is used as the
            // property path, so each BookmarkOrder member must name a BookmarkItem property.
            SelectedOrder.Subscribe(order =>
                {
                    var view = CollectionViewSource.GetDefaultView(Items);
                    view.SortDescriptions.Clear();
                    view.SortDescriptions.Add(new SortDescription(order.ToString(), ListSortDirection.Ascending));
                });
            ReloadCommand.Subscribe(_ =>
                {
                    Items.Clear();
                    Items.AddRange(document.Bookmarks.Cast<Bookmark>().Select(e => new BookmarkItem(e, this)));
                });
            // Runs the reload once so the list is filled as soon as the context exists.
            ReloadCommand.Execute();
        }
    }

    public class BookmarkItem
    {
        Bookmark bookmark;
        BookmarkPanelContext owner;
        public ReactiveCommand DoubleClickCommand { get; } = new ReactiveCommand();
        public ReactiveCommand DeleteCommand { get; } = new ReactiveCommand();
        public BookmarkItem(Bookmark bookmark, BookmarkPanelContext owner)
        {
            this.bookmark = bookmark;
            this.owner = owner;

            DoubleClickCommand.Subscribe(_ => Scroll());
            DeleteCommand.Subscribe(_ => Delete());
        }

        public string Name => bookmark.Name;
        public int Start => bookmark.Start;
        public int PageStart
        {
            get
            {
                // The range is duplicated so collapsing does not move the bookmark itself.
                // Collapsing to the start gives the page of the bookmark's first character rather
                // than its end.
                var range = bookmark.Range.Duplicate;
                range.Collapse(WdCollapseDirection.wdCollapseStart);
                return (int)range.Information[WdInformation.wdActiveEndPageNumber];
            }
        }
        public string PageText => PageStart.ToString();
        public string AnchorText => bookmark.Range.Text;

        public string DocumentText
        {
            get
            {
                var range = bookmark.Range.Duplicate;
                // Moves the end 30 characters past the bookmark, so the text shows the marked
                // content plus what follows it. A null text becomes empty before controls are
                // removed.
                range.MoveEnd(WdUnits.wdCharacter, 30);
                return (range.Text ?? string.Empty).RemoveControls();
            }
        }

        public void Scroll()
        {
            // Reading is stopped before the selection moves.
            Globals.ThisAddIn.StopReading();
            var window = bookmark.Range.Document.ActiveWindow;
            window.ScrollIntoView(bookmark.Range, false);
            bookmark.Range.Select();
        }

        public void Delete()
        {
            bookmark.Delete();
            owner.Items.Remove(this);
        }
    }

    public class BookmarkPanelDesignData
    {
        public class Item
        {
            public string PageText { get; set; }
            public string Name { get; set; }
        }

        public System.Collections.Generic.List<Item> Items { get; set; }
    }
}
