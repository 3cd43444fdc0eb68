using System;
using System.Collections.ObjectModel;
using System.Configuration;

namespace East.WordTalker.AccessReading
{
	/// <summary>
	/// Navigation root of the book service pages; it starts on the login page and moves to search when the
	/// saved login still works.
	/// </summary>
	class AccessReadingContext : Common.NavigationContext
	{
		public AccessReadingCredential Credential { get; } = new AccessReadingCredential();
		public ObservableCollection<Grade> Grades { get; } = new ObservableCollection<Grade>();

		public AccessReadingContext()
		{
			Navigate(new LoginContext(this));
			try
			{
				if (Credential.Load() && CreateClient().TryLogin())
				{
					Navigate(new SearchContext(this));
				}
			}
			catch (Exception ex)
			{
				Navigate(new NetworkUnavailableContext(this, ex.Message));
			}
		}

		/// <summary>
		/// The service's address is the appSettings value "AccessReading.Url"; the client shares Credential.
		/// </summary>
		public AccessReadingClient CreateClient()
		{
			return new AccessReadingClient(new Uri(ConfigurationManager.AppSettings["AccessReading.Url"]), Credential);
		}
	}
}
