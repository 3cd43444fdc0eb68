/*
 * Checks the Dropbox client against a temporary folder tree. The constructor builds Books/Old and
 * Books/Story.DOCX and points DROPBOX_STUB_ROOT at the tree, and Dispose deletes it. The test
 * signs in through the OAuth callback, then lists folders and downloads the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using East.WordTalker.DropBox;
using Xunit;

namespace East.WordTalker.Tests
{
	/// <summary>DropBoxClient against the Dropbox stand-in, whose cloud is a temporary folder.</summary>
	public class DropBoxTests : IDisposable
	{
		/// <summary>
		/// A random name under the temp path keeps separate runs from sharing a tree.
		/// </summary>
		readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		public DropBoxTests()
		{
			Directory.CreateDirectory(Path.Combine(root, "Books", "Old"));
			File.WriteAllText(Path.Combine(root, "Books", "Story.DOCX"), "story");
			// This is set in the constructor because xUnit makes a new instance of the class for
			// each test.
			Environment.SetEnvironmentVariable("DROPBOX_STUB_ROOT", root);
		}

		public void Dispose() => Directory.Delete(root, true);

		[Fact]
		public void SignsInListsAndDownloads()
		{
			var client = new DropBoxClient();
			// The stand-in's sign-in redirects at once; LoginWindow takes the token from that callback.
			var callback = client.GetLoginUri("state1");
			Assert.True(client.IsOAuthCallback(callback));
			Assert.False(client.IsOAuthCallback(new Uri("http://localhost/other#access_token=x")));
			// The token is the fragment part that follows "access_token=", and Substring(13) drops
			// that 13-character prefix. Single throws if the fragment has no such part or more
			// than one.
			client.UserLogin = new DropBoxLoginSession(callback.Fragment.Split('#', '&').Single(p => p.StartsWith("access_token=")).Substring(13));

			Assert.True(client.ValidateSession());
			Assert.Equal(Environment.UserName, client.AccountInfo().Name.DisplayName);
			// The root listing holds just one entry, Books, because it is the only folder created
			// under root.
			var books = client.GetMetaData().Entries.Single();
			Assert.True(books.IsFolder);
			// ExploreContext lists and downloads by PathLower.
			var story = client.GetMetaData(books.PathLower).Entries.Single(e => !e.IsFolder);
			// Books holds the Old folder and the Story.DOCX file, and the !IsFolder filter picks
			// the file. Its PathLower is lowercased and starts at the tree root.
			Assert.Equal("/books/story.docx", story.PathLower);
			Assert.Equal("story", Encoding.UTF8.GetString(client.GetFile(story.PathLower)));
		}
	}
}
