/*
 * Builds the comment list for a side panel. On each reload, CommentPanelContext walks the
 * document's comments, keeps top-level comments as CommentItem entries and attaches replies under
 * their ancestor as ReplyItem entries. Threading and recursive deletion are used only when the
 * add-in reports IsOver2013; otherwise each comment is listed on its own. Editing and deleting act
 * on the Word comment and then, after a failed edit or any delete, rebuild the whole list from the
 * document.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Office.Interop.Word;
using Reactive.Bindings;
using East.WordTalker.WordHelper;
using System.Windows;
using East.WordTalker.Common;

namespace East.WordTalker.Pane
{
    public class CommentPanelContext
    {
        public ObservableCollection<CommentItem> Items { get; } = new ObservableCollection<CommentItem>();
        public ReactiveProperty<CommentItem> SelectedItem { get; } = new ReactiveProperty<CommentItem>();
        public ReactiveCommand ReloadCommand { get; } = new ReactiveCommand();

        public CommentPanelContext(Document document)
        {
            ReloadCommand.Subscribe(_ =>
                {
                    Items.Clear();
                    foreach (Comment comment in document.Comments)
                    {
                        var item = new CommentItem(comment, this);

                        if (item.IsReply)
                        {
                            // The parent is searched only among items already added. A reply whose
                            // ancestor did not come earlier in document.Comments is not shown.
                            var parent = Items.FirstOrDefault(e => e.Index == comment.Ancestor.Index);
                            parent?.Replies.Add(new ReplyItem(comment));
                        }
                        else
                        {
                            Items.Add(item);
                        }
                    }
                });
            ReloadCommand.Execute();
        }
    }

    public class CommentItem
    {
        Comment comment;
        CommentPanelContext owner;
        public ReactiveCommand DoubleClickCommand { get; } = new ReactiveCommand();
        public ReactiveCommand DeleteCommand { get; } = new ReactiveCommand();
        public List<ReplyItem> Replies { get; } = new List<ReplyItem>();
        public CommentItem(Comment comment, CommentPanelContext owner)
        {
            this.comment = comment;
            this.owner = owner;

            DoubleClickCommand.Subscribe(_ => Edit());
            DeleteCommand.Subscribe(_ => Delete());
        }

        public int Index => comment.Index;
        public string Author => comment.Author;
        /// <summary>
        /// Comment is the comment's own text. Start, PageStart and AnchorText use Scope, the
        /// document text the comment is attached to.
        /// </summary>
        public string Comment => (comment.Range.Text ?? string.Empty).RemoveControls();

        public int Start => comment.Scope.Start;
        public int PageStart
        {
            get
            {
                var range = comment.Scope.Duplicate;
                range.Collapse(WdCollapseDirection.wdCollapseStart);
                return (int)range.Information[WdInformation.wdActiveEndPageNumber];
            }
        }
        public string PageText => PageStart.ToString();
        public string AnchorText => comment.Scope.Text;

        /// <summary>
        /// The IsOver2013 check comes first, so Ancestor is never read when the flag is false.
        /// </summary>
        public bool IsReply => Globals.ThisAddIn.IsOver2013 && comment.Ancestor != null;
        public bool HasReply => Globals.ThisAddIn.IsOver2013 && Replies.Count > 0;

        public void Edit()
        {
            try
            {
                Globals.ThisAddIn.StopReading();
                comment.Range.Document.Activate();
                comment.Edit();
            }
            catch
            {
                // Any failure while activating or editing rebuilds the list from the document's
                // current comments.
                owner.ReloadCommand.Execute();
            }
        }

        public void Delete()
        {
            try
            {
                if (Globals.ThisAddIn.IsOver2013)
                {
                    // The recursive delete removes the comment together with its replies.
                    comment.DeleteRecursively();
                }
                else
                {
                    comment.Delete();
                }
            }
            catch
            {
            }
            // Errors are swallowed and the list is always rebuilt, so it matches what the document
            // holds after the attempt. Replies are regrouped in the same pass.
            owner.ReloadCommand.Execute();
        }
    }

    public class ReplyItem
    {
        Comment comment;

        public ReplyItem(Comment comment)
        {
            this.comment = comment;
        }

        public string Author => comment.Author;
        public string Comment => (comment.Range.Text ?? string.Empty).RemoveControls();
    }

    /// <summary>
    /// Plain settable copy of the bound properties of CommentItem and ReplyItem, with the replies
    /// nested under each item.
    /// </summary>
    public class CommentPanelDesignData
    {
        public class Item
        {
            public string PageText { get; set; }
            public string AnchorText { get; set; }
            public string Author { get; set; }
            public string Comment { get; set; }
            public bool HasReply { get; set; }
            public List<ChildItem> Replies { get; set; }
        }
        public class ChildItem
        {
            public string Author { get; set; }
            public string Comment { get; set; }
        }

        public List<Item> Items { get; set; }
    }
}
