/*
 * Runs the token-flow authorization inside an embedded browser. On load it silences script errors
 * and opens the authorize page with a random state value. It intercepts the navigation to the
 * redirect address, checks the returned token and state, stores a new session on the client and
 * closes with true. A redirect without a token, or a failed check, closes with false.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Navigation;
using System.Web;
using Dropbox.Api;
using Dropbox.Api.Users;

namespace East.WordTalker.DropBox
{
  /// <summary>
  /// A window to login to Dropbox via those agreements.
  /// </summary>
  /// <remarks>
  /// See https://www.dropbox.com/developers/core/docs#app-authorization
  /// </remarks>
  public partial class LoginWindow : Window
  {
    DropBoxClient client;
    /// <summary>
    /// 32 hex digits from Guid format "N"; it must come back unchanged in the redirect.
    /// </summary>
    string state;

    public LoginWindow(DropBoxClient client)
    {
      InitializeComponent();
      this.client = client;

      // for CSRF spoofing

      state = Guid.NewGuid().ToString("N");
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      // Disable JavaScript error in web pages.
      object activeX = webBrowser.GetType().InvokeMember(
        "ActiveXInstance",
        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty,
        null,
        webBrowser,
        new object[] { });
      // The ActiveX object is reached through late binding, since only the non-public property
      // exposes it.
      dynamic webBrowserX = activeX;
      webBrowserX.Silent = true;

      webBrowser.Navigate(client.GetLoginUri(state));
    }

    private void webBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
    {
      if (client.IsOAuthCallback(e.Uri))
      {
        // Cancelling stops the browser from ever loading the redirect address itself.
        e.Cancel = true;
        webBrowser.Visibility = Visibility.Hidden; // It sometimes shows a part of the original web page.
        try
        {
          if (e.Uri.Fragment.Contains("access_token"))
          {
            // The fragment starts with '#'; dropping it leaves text such as
            // "access_token=…&state=…" for ParseQueryString.
            NameValueCollection query = HttpUtility.ParseQueryString(e.Uri.Fragment.Substring(1));
            string accessToken = query["access_token"];
            if (string.IsNullOrEmpty(accessToken))
            {
              throw new Exception("Cannot get access_token parameter in the response.");
            }
            if (query["state"] != state)
            {
              throw new Exception("The state in the response doesn't match the state in the request.");
            }

            client.UserLogin = new DropBoxLoginSession(accessToken);
            // ShowDialog then returns true, which LoginContext takes as a successful login.
            Close(true);
          }
          else
          {
            // A redirect without a token, such as a denied request, counts as a cancelled login.
            Close(false);
          }
        }
        catch (Exception ex)
        {
          MessageBox.Show(
            "アクセストークンの取得に失敗しました。\n" + ex.Message,
            Title,
            MessageBoxButton.OK,
            MessageBoxImage.Error);
          Close(false);
        }
      }
    }

    private void webBrowser_LoadCompleted(object sender, NavigationEventArgs e)
    {
    }

    private void Close(bool? result)
    {
      // Avoid "Cannot close a window that is in the process of opening" error.
      Dispatcher.Invoke(() => {
        // Setting DialogResult is what ShowDialog returns to the caller; anything but true is
        // treated as no login.
        this.DialogResult = result;
        this.Close();
      });
    }
  }
}
