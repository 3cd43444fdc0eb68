/*
 * Login page context. LoginCommand opens the modal login window. On success it adopts the client's
 * new session, fetches the account, saves the token and moves to the explore page. Any exception
 * sends the user to the network-unavailable page with the exception's message.
 */
using System;
using System.Windows;
using East.WordTalker.Common;
using Reactive.Bindings;

namespace East.WordTalker.DropBox
{
  internal class LoginContext : NavigatePageContext<LoginPage>
  {
    public ReactiveCommand LoginCommand { get; } = new ReactiveCommand();
 
    public LoginContext(DropBoxContext context)
      : base(context)
    {
      DropBoxClient client = context.CreateClient();
      LoginCommand.Subscribe((_) => {
        try
        {
          var window = client.CreateLoginWindow();
          var result = Globals.ThisAddIn.ShowDialog(window);
          if (result == true)
          {
            // The window replaced client.UserLogin with a new session, and adopting it makes later
            // CreateClient calls use the new token.
            context.LoginSession = client.UserLogin;
            // This has to happen before navigating, because ExploreContext reads the account's
            // display name.
            context.LoginSession.Account = client.AccountInfo();
            context.LoginSession.Save();
            context.Navigate(new ExploreContext(context));
          }
        }
        catch(Exception e)
        {
          context.Navigate(new NetworkUnavailableContext(context, e.Message));
        }
      });
    }
  }
}
