/*
 * Root navigation context for the Dropbox pane. It always starts on the login page. If a saved
 * token loads, it checks that token in the background and moves on to the explore page when the
 * account can be fetched. CreateClient hands the shared LoginSession to every client it makes.
 */
using System.Threading.Tasks;
using System.Windows.Threading;
using East.WordTalker.Common;
using Reactive.Bindings;

namespace East.WordTalker.DropBox
{
  internal class DropBoxContext : NavigationContext
  {
    public DropBoxLoginSession LoginSession { get; set; } = new DropBoxLoginSession();

    public DropBoxContext()
    {
      // The login page is pushed first, so it stays visible when no token is stored or the stored
      // token fails.
      Navigate(new LoginContext(this));
      if (LoginSession.Load())
      {
        TryLoginAsync();
      }
    }

    public DropBoxClient CreateClient()
    {
      return new DropBoxClient() {
        UserLogin = LoginSession
      };
    }

    async void TryLoginAsync()
    {
      // The dispatcher is captured on the constructing thread before Task.Run, so navigation later
      // runs back on that thread.
      Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
      bool loggedIn = false;
      Loading.Value = true;
      await Task.Run(() => {
        // It sometimes takes long (about 10sec) to access dropbox.com 
        // when the network is unstable.

        try
        {
          DropBoxClient client = CreateClient();
          var account = client.AccountInfo(); // throw an exception if unavailable.
          if (account != null)
          {
            // The account is stored on the shared session because ExploreContext reads its display
            // name.
            LoginSession.Account = account;
            loggedIn = true;
          }
        }
        catch
        {
          // Need not to do nothing here.
        }
      });
      Loading.Value = false;

      // When the check fails, the login page simply stays in place.
      if (loggedIn)
      {
        dispatcher.Invoke(() => {
          Navigate(new ExploreContext(this));
        });
      }
    }
  }
}
