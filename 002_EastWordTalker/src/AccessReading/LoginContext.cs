/*
 * View model for the login page. Its command copies the typed ID and password into a fresh
 * client's credential and tries to sign in under a wait cursor. On success it saves the shared
 * credential if persistence is ticked, then opens search; a refused login shows an error box and
 * stays.
 */
using Reactive.Bindings;
using System;
using System.Windows;

namespace East.WordTalker.AccessReading
{
	class LoginContext : Common.NavigatePageContext<LoginPage>
	{
		public ReactiveProperty<string> LoginID { get; } = new ReactiveProperty<string>();
		public ReactiveProperty<string> Password { get; } = new ReactiveProperty<string>();
		public ReactiveProperty<bool> IsPersisted { get; } = new ReactiveProperty<bool>();
		public ReactiveCommand LoginCommand { get; } = new ReactiveCommand();

		public LoginContext(AccessReadingContext context) : base(context)
		{
			var client = context.CreateClient();

			LoginCommand.Subscribe(_ =>
			{
				client.Credential.UserName = LoginID.Value;
				client.Credential.Password = Password.Value;

				try
				{
					using (new Common.WaitCursor())
					{
						if (client.TryLogin())
						{
							if (IsPersisted.Value)
							{
								context.Credential.Save();
							}
							context.Navigate(new SearchContext(context));
						}
						else
						{
							MessageBox.Show("ログインできません。", "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
						}
					}
				}
				catch (Exception ex)
				{
					// Any exception from signing in, saving, or building the search page lands
					// here and opens the retry page with its message.
					context.Navigate(new NetworkUnavailableContext(context, ex.Message));
				}
			});
		}
	}
}
