/*
 * Dropbox file browser page. RawPath is a stack of folder metadata from the root to the current
 * folder, and any change to it runs RefreshCommand. The refresh lists the last folder on the stack
 * and keeps only subfolders and .doc/.docx files. Double-clicking a folder pushes it onto the
 * stack, and double-clicking a file downloads it into a new local document and adds it to the
 * favorites. The root entry is added only after all the subscriptions are wired, because that Add
 * triggers the first refresh.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using Dropbox.Api.Files;
using East.WordTalker.Common;
using East.WordTalker.Pane;
using East.WordTalker.Properties;
using Reactive.Bindings;

namespace East.WordTalker.DropBox
{
  internal class ExploreContext : NavigatePageContext<ExplorePage>
  {
    public string UserName { get; }
    public ReactiveProperty<string> Path { get; } = new ReactiveProperty<string>(string.Empty);
    public ObservableCollection<Metadata> RawPath { get; } = new ObservableCollection<Metadata>();
    public ObservableCollection<Metadata> FoldersAndFiles { get; } = new ObservableCollection<Metadata>();

    public ReactiveCommand LogoutCommand { get; } = new ReactiveCommand();
    public ReactiveCommand UpDirCommand { get; } = new ReactiveCommand();
    public ReactiveCommand RefreshCommand { get; } = new ReactiveCommand();
    public ReactiveCommand DoubleClickCommand { get; } = new ReactiveCommand();

    /// <summary>
    /// Names are lower-cased before matching, so "Report.DOCX" passes as ".docx".
    /// </summary>
    static readonly System.Collections.Generic.List<string> displayFileExts = new System.Collections.Generic.List<string> {
      ".doc",
      ".docx",
    };

    public ExploreContext(DropBoxContext context)
      : base(context)
    {
      // One client serves the page for its whole lifetime, using the session's token.
      DropBoxClient client = context.CreateClient();

      // Requires Account to be set already; both DropBoxContext and LoginContext fill it in before
      // navigating here.
      UserName = context.LoginSession.Account.Name.DisplayName;

      // Every push or pop re-lists the folder, so navigation and refresh stay in step.
      RawPath.CollectionChanged += (sender, e) => {
        RefreshCommand.Execute();
      };

      // The token is revoked first, then the stored copy is wiped, then the view returns to the
      // login page.
      LogoutCommand.Subscribe((_) => {
        client.Logout();
        context.LoginSession.Clear();
        context.Navigate(new LoginContext(context));
      });

      // Replaces the initializer's command with one enabled only while Path is longer than one
      // character: "/" disables it, "/docs" enables it.
      UpDirCommand = Path.Select(path => path.Length > 1).ToReactiveCommand();
      UpDirCommand.Subscribe((_) => {
        // The root entry is never popped, so the stack keeps at least one item.
        if (RawPath.Count > 1)
        {
          RawPath.RemoveAt(RawPath.Count - 1);
        }
      });

      RefreshCommand.Subscribe((_) => {
        // The list is cleared first, so a failed listing leaves it empty.
        FoldersAndFiles.Clear();
        if (RawPath.Count > 0)
        {
          try
          {
            using (new WaitCursor())
            {
              // The root entry is a blank Metadata with a null PathLower, so GetMetaData lists the
              // root and Path shows "/".
              var path = RawPath.Last().PathLower;
              var folder = client.GetMetaData(path);
              Path.Value = path ?? "/";
              // Folders sort before files (key 0 versus 1), then by name within each group.
              foreach (Metadata child in folder.Entries.OrderBy(e => e.IsFolder ? 0 : 1).ThenBy(n => n.Name))
              {
                if (child.IsFolder || displayFileExts.Any(ext => child.Name.ToLower().EndsWith(ext)))
                {
                  FoldersAndFiles.Add(child);
                }
              }
            }
          }
          catch (Exception e)
          {
            // A failed listing shows the error page, as a failed login does.
            context.Navigate(new NetworkUnavailableContext(context, e.Message));
          }
        }
        else
        {
          Path.Value = string.Empty;
        }
      });

      // This must come after the subscriptions, because this Add fires the first refresh.
      RawPath.Add(new Metadata()); // root

      DoubleClickCommand.Subscribe((o) => {
        // Anything other than a Metadata item is ignored.
        var metadata = o as Metadata;
        if (metadata == null)
        {
          return;
        }
        if (metadata.IsFolder)
        {
          RawPath.Add(metadata);
        }
        else
        {
          try
          {
            // A failure in any step here, including building the local path, downloading, writing
            // or adding the favorite, shows the same generic error.
            string fullPath = AppPath.GetNewDocumentFullPath(metadata.Name);
            using (new WaitCursor())
            {
              File.WriteAllBytes(fullPath, client.GetFile(metadata.PathLower));
              UserSettings.Default.AddFavorite(fullPath);
            }
            MessageBox.Show(
              "ファイルを保存しました。\n\n" + fullPath,
              Resources.AppName,
              MessageBoxButton.OK,
              MessageBoxImage.Information);
          }
          catch
          {
            MessageBox.Show(
              "ファイルの取得に失敗しました。",
              "エラー",
              MessageBoxButton.OK,
              MessageBoxImage.Error);
          }
        }
      });
    }
  }
}
