/*
 * View model for the error page, which shows the failure message. Retry pings with a new client
 * and goes back if it answers, shows the new message if the ping throws, and changes nothing on a
 * false reply. The other command returns to login.
 */
using Reactive.Bindings;
using System;

namespace East.WordTalker.AccessReading
{
	class NetworkUnavailableContext : Common.NavigatePageContext<NetworkUnavailablePage>
	{
		public ReactiveProperty<string> Message { get; } = new ReactiveProperty<string>();
		public ReactiveCommand RetryCommand { get; } = new ReactiveCommand();
		public ReactiveCommand GotoLoginPageCommand { get; } = new ReactiveCommand();

		public NetworkUnavailableContext(AccessReadingContext context, string message) : base(context)
		{
			Message.Value = message;

			RetryCommand.Subscribe(_ =>
			{
				try
				{
					var client = context.CreateClient();
					if (client.Ping())
					{
						context.GoBack();
					}
				}
				catch (Exception ex)
				{
					Message.Value = ex.Message;
				}
			});

			GotoLoginPageCommand.Subscribe(_ => { context.Navigate(new LoginContext(context)); });
		}
	}
}
