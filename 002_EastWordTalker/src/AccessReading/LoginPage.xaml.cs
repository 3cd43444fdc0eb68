/*
 * Code-behind for the login page; the hyperlink opens its address through the shell, and a failure
 * to start it is silently ignored.
 */
using System;
using System.Diagnostics;
using System.Windows.Navigation;

namespace East.WordTalker.AccessReading
{
	public partial class LoginPage
	{
		public LoginPage()
		{
			InitializeComponent();
		}

		void hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			try
			{
				Process.Start(hyperlink.NavigateUri.ToString());
				e.Handled = true;
			}
			catch (Exception)
			{
			}
		}
	}
}
