/*
 * Error page shown when Dropbox cannot be reached. Retry pings the site and goes back to the
 * previous page on success. An exception replaces the shown message, and a failed ping leaves the
 * page unchanged.
 */
using System;
using System.Windows.Controls;
using Reactive.Bindings;

namespace East.WordTalker.DropBox
{
  internal class NetworkUnavailableContext : Common.NavigatePageContext<NetworkUnavailablePage>
  {
    public ReactiveProperty<string> Message { get; } = new ReactiveProperty<string>();
    public ReactiveCommand RetryCommand { get; } = new ReactiveCommand();

    public NetworkUnavailableContext(DropBoxContext context, string message)
      : base(context)
    {
      Message.Value = message;
      RetryCommand.Subscribe((_) => {
        try
        {
          DropBoxClient client = context.CreateClient();
          if (client.Ping())
          {
            context.GoBack();
          }
        }
        catch (Exception e)
        {
          Message.Value = e.Message;
        }
      });
    }
  }
}
