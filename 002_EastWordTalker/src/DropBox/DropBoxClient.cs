/*
 * Wraps the Dropbox API calls the add-in makes. A static constructor builds one HttpClient and one
 * client config that every instance shares. Each API method builds a fresh DropboxClient from the
 * access token in UserLogin, so UserLogin must be set before AccountInfo, GetMetaData, GetFile,
 * Logout or ValidateSession is called. Login uses the token flow: GetLoginUri builds the authorize
 * address, and IsOAuthCallback spots the redirect that carries the token back. The API methods
 * block on their async calls, so callers wait until Dropbox answers.
 */
using System;
using System.Net.Http;
using Dropbox.Api;
using Dropbox.Api.Files;
using Dropbox.Api.Users;
using East.WordTalker.Common;
using System.Runtime.InteropServices;
using Dropbox.Api.Stone;

namespace East.WordTalker.DropBox
{
  public class DropBoxClient
  {
    public const string ApiKey = "YOUR_DROPBOX_APP_KEY";
    public const string AppSecret = "YOUR_DROPBOX_APP_SECRET";
    public const string OAuthRedirectUri = "http://localhost/myAuth";

    /// <summary>
    /// Shared by every instance and used directly by Ping; it is set once in the static
    /// constructor.
    /// </summary>
    static HttpClient _httpClient;
    static DropboxClientConfig _clientConfig;

    const string PingUri = "http://www.dropbox.com/";

    public DropBoxLoginSession UserLogin { get; set; }

    /// <summary>
    /// ReadWriteTimeout fails a stream that stalls for 10 seconds between reads or writes, while
    /// the 20-minute Timeout bounds a whole request, so a large download can run long as long as
    /// data keeps flowing.
    /// </summary>
    static DropBoxClient()
    {
      WebRequestHandler handler = new WebRequestHandler() {
        ReadWriteTimeout = 10_000 // 10sec
      };
      _httpClient = new HttpClient(handler) {
        Timeout = TimeSpan.FromMinutes(20),
      };

      _clientConfig = new DropboxClientConfig("WordTalker") {
        HttpClient = _httpClient
      };
    }

    /// <summary>
    /// Sends a HEAD request without any token and waits for the reply; only a 2xx status counts as
    /// success.
    /// </summary>
    public bool Ping()
    {
      HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Head, PingUri);
      HttpResponseMessage response = _httpClient.SendAsync(request).WaitAndResult();
      return response.IsSuccessStatusCode;
    }

    public Uri GetLoginUri(string state)
    {
      // With the Token response type, the access token comes back in the fragment of the redirect
      // address, and LoginWindow parses it from there; state is echoed back for comparison.
      return DropboxOAuth2Helper.GetAuthorizeUri(
        OAuthResponseType.Token,
        ApiKey,
        OAuthRedirectUri,
        state: state);
    }

    /// <summary>
    /// Listing the root folder is the check; a failure surfaces as an exception from GetMetaData
    /// rather than as a false result.
    /// </summary>
    public bool ValidateSession()
    {
      GetMetaData();
      return true;
    }

    public System.Windows.Window CreateLoginWindow()
    {
      return new LoginWindow(this);
    }

    public void Logout()
    {
      var client = CreateClient();
      client.Auth.TokenRevokeAsync().Wait();
      UserLogin = null;
      InternetSetOption(IntPtr.Zero, INTERNET_OPTION_END_BROWSER_SESSION, IntPtr.Zero, 0);
    }

    public bool IsOAuthCallback(Uri uri)
    {
      // A case-insensitive prefix match, so the redirect still matches when it carries a fragment
      // or query after the base address.
      return uri.ToString().StartsWith(OAuthRedirectUri, StringComparison.OrdinalIgnoreCase);
    }

    public FullAccount AccountInfo()
    {
      var client = CreateClient();
      return client.Users.GetCurrentAccountAsync().Result;
    }

    public ListFolderResult GetMetaData(string path = null)
    {
      var client = CreateClient();
      // A null path becomes the empty string, which the Dropbox API treats as the root folder.
      return client.Files.ListFolderAsync(path ?? string.Empty).Result;
    }

    public byte[] GetFile(string path)
    {
      var client = CreateClient();
      // The whole file is read into memory as one byte array before it is returned.
      IDownloadResponse<FileMetadata> response = client.Files.DownloadAsync(path).Result;
      return response.GetContentAsByteArrayAsync().Result;
    }

    /// <summary>
    /// Uses whatever token UserLogin holds at call time; a null UserLogin makes this throw.
    /// </summary>
    private DropboxClient CreateClient()
    {
      return new DropboxClient(UserLogin.AccessToken, _clientConfig);
    }

    [DllImport("wininet.dll", EntryPoint = "InternetSetOption", SetLastError = true)]
    static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int lpdwBufferLength);

    private const int INTERNET_OPTION_END_BROWSER_SESSION = 42;
  }
}
