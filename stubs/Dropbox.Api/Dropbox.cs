// Stand-in for the Dropbox API library (the Dropbox service and its sign-in can't be had here): only the calls
// the add-in's DropBox/*.cs make. The cloud is the local folder named by the environment variable DROPBOX_STUB_ROOT;
// the sign-in hands out a new token at once; an empty or revoked token is refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Dropbox.Api.Files;
using Dropbox.Api.Stone;
using Dropbox.Api.Users;

namespace Dropbox.Api
{
	public enum OAuthResponseType { Token }

	public class DropboxClientConfig
	{
		public DropboxClientConfig(string appName) { }
		public HttpClient HttpClient { get; set; }
	}

	public static class DropboxOAuth2Helper
	{
		/// <summary>No sign-in page here: the URI is the redirect itself, with a new token and the state.</summary>
		public static Uri GetAuthorizeUri(OAuthResponseType oauthResponseType, string clientId, string redirectUri, string state = null)
		{
			// The real helper returns the Dropbox authorize page, with these values as query
			// parameters; this stub skips that page and returns the redirect URI with a new token
			// already in its fragment.
			return new Uri(redirectUri + "#access_token=" + Guid.NewGuid().ToString("N") + "&token_type=bearer&state=" + Uri.EscapeDataString(state ?? ""));
		}
	}

	public class DropboxClient
	{
		static readonly HashSet<string> revoked = new HashSet<string>();
		readonly string token;

		public DropboxClient(string oauth2AccessToken, DropboxClientConfig config)
		{
			token = oauth2AccessToken;
			Files = new FilesRoutes(this);
			Users = new UsersRoutes(this);
			Auth = new AuthRoutes(this);
		}

		public FilesRoutes Files { get; }
		public UsersRoutes Users { get; }
		public AuthRoutes Auth { get; }

		internal string Root()
		{
			// A missing or revoked token throws UnauthorizedAccessException here, whereas the real
			// library throws its AuthException.
			if (string.IsNullOrEmpty(token) || revoked.Contains(token))
				throw new UnauthorizedAccessException("invalid_access_token");
			return Environment.GetEnvironmentVariable("DROPBOX_STUB_ROOT") ?? throw new InvalidOperationException("DROPBOX_STUB_ROOT is not set.");
		}

		/// <summary>The local path of a Dropbox path ("" is the root), names matched ignoring case.</summary>
		internal string Local(string path)
		{
			var local = Root();
			foreach (var name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				local = Directory.EnumerateFileSystemEntries(local).FirstOrDefault(e => string.Equals(Path.GetFileName(e), name, StringComparison.OrdinalIgnoreCase))
					?? throw new FileNotFoundException("path/not_found/", path);
			}
			return local;
		}

		internal void Revoke() { Root(); revoked.Add(token); }
	}

	public class FilesRoutes
	{
		readonly DropboxClient client;
		internal FilesRoutes(DropboxClient client) { this.client = client; }

		/// <summary>
		/// This stub returns every entry in one result with no cursor, unlike the real call, whose
		/// result can set HasMore and needs ListFolderContinueAsync for the rest.
		/// </summary>
		public Task<ListFolderResult> ListFolderAsync(string path) => Task.Run(() => new ListFolderResult(
			Directory.EnumerateFileSystemEntries(client.Local(path)).Select(e =>
			{
				var m = Directory.Exists(e) ? new FolderMetadata() : (Metadata)new FileMetadata();
				m.Name = Path.GetFileName(e);
				m.PathLower = (path.TrimEnd('/') + "/" + m.Name).ToLower();
				return m;
			}).ToList()));

		public Task<IDownloadResponse<FileMetadata>> DownloadAsync(string path) => Task.Run(() =>
		{
			var file = client.Local(path);
			return (IDownloadResponse<FileMetadata>)new DownloadResponse(File.ReadAllBytes(file));
		});
	}

	class DownloadResponse : IDownloadResponse<FileMetadata>
	{
		readonly byte[] content;
		public DownloadResponse(byte[] content) { this.content = content; }
		public Task<byte[]> GetContentAsByteArrayAsync() => Task.FromResult(content);
	}

	public class UsersRoutes
	{
		readonly DropboxClient client;
		internal UsersRoutes(DropboxClient client) { this.client = client; }

		public Task<FullAccount> GetCurrentAccountAsync() => Task.Run(() =>
		{
			client.Root();
			return new FullAccount(new Name(Environment.UserName));
		});
	}

	public class AuthRoutes
	{
		readonly DropboxClient client;
		internal AuthRoutes(DropboxClient client) { this.client = client; }

		public Task TokenRevokeAsync() => Task.Run(() => client.Revoke());
	}
}

namespace Dropbox.Api.Stone
{
	public interface IDownloadResponse<T>
	{
		Task<byte[]> GetContentAsByteArrayAsync();
	}
}

namespace Dropbox.Api.Files
{
	public class Metadata
	{
		public virtual bool IsFolder => false;
		public string Name { get; internal set; }
		public string PathLower { get; internal set; }
	}

	public class FileMetadata : Metadata { }

	public class FolderMetadata : Metadata
	{
		public override bool IsFolder => true;
	}

	public class ListFolderResult
	{
		internal ListFolderResult(IList<Metadata> entries) { Entries = entries; }
		public IList<Metadata> Entries { get; }
	}
}

namespace Dropbox.Api.Users
{
	public class Name
	{
		internal Name(string displayName) { DisplayName = displayName; }
		public string DisplayName { get; }
	}

	public class FullAccount
	{
		internal FullAccount(Name name) { Name = name; }
		public Name Name { get; }
	}
}
