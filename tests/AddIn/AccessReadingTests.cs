/*
 * Runs the book service client against a local server that each test instance starts on its own
 * free port over the AccessReadingData folder beside the test binaries, and stops in Dispose.
 * Client builds a client with a fixed user name and a chosen password, and the tests cover login,
 * grade and book search, error kinds, and the request-then-download order for book files.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using East.WordTalker.AccessReading;
using Xunit;

namespace East.WordTalker.Tests
{
	/// <summary>The book service client against the stand-in server, started here on a free port.</summary>
	public class AccessReadingTests : IDisposable
	{
		readonly AccessReadingServer.Server server = new AccessReadingServer.Server();
		readonly Uri baseUri;

		public AccessReadingTests()
		{
			var port = FreePort();
			server.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AccessReadingData"), port);
			baseUri = new Uri("http://localhost:" + port + "/");
		}

		public void Dispose() => server.Stop();

		/// <summary>
		/// Binding to port 0 lets the system choose an unused loopback port; the probe is stopped
		/// at once so that number is free for the server or for a client that expects nothing
		/// there.
		/// </summary>
		static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		AccessReadingClient Client(string password = "yomu2024") => new AccessReadingClient(baseUri, new NetworkCredential("reader", password));

		[Fact]
		public void LoginReadsTheCredentialAtEachCall()
		{
			var client = Client("wrong");
			Assert.False(client.TryLogin());
			// LoginContext writes the typed login into the client's credential after making the client.
			client.Credential.Password = "yomu2024";
			Assert.True(client.TryLogin());
		}

		[Fact]
		public void SearchesAsTheSearchPageDoes()
		{
			var client = Client();
			var grades = client.Grades();
			Assert.Equal("全学年", grades.Last().GradeName);

			// The page's first search: no keyword, the last grade, docx files only.
			var books = client.SearchBook(null, BookKinds.All, grades.Last(), FileFormat.Docx, true);
			Assert.Equal(new[] { "B001", "B002" }, books.Select(b => b.BookId));
			Assert.All(books, b => Assert.True(b.HasBookFiles));
		}

		[Fact]
		public void ServiceErrorsAndFailuresKeepTheirKinds()
		{
			Assert.Equal("書籍が見つかりません。", Assert.Throws<AccessReadingException>(() => Client().BookDetail("B999")).Message);
			// Not a 400: SearchContext sends these to the network page.
			Assert.Throws<HttpRequestException>(() => Client("wrong").Grades());
			// Nothing listens on a freshly probed port, so Ping fails to connect and surfaces as
			// HttpRequestException, not as an AccessReadingException.
			Assert.Throws<HttpRequestException>(() => new AccessReadingClient(new Uri("http://localhost:" + FreePort() + "/"), new NetworkCredential()).Ping());
		}

		[Fact]
		public void DownloadsAfterARequest()
		{
			var client = Client();
			Assert.Equal("国語編集委員会", client.BookDetail("B001").Author);
			var file = client.BookFiles("B001").Single();
			Assert.Equal((int)BookFileStatus.CanRequest, file.Status);
			Assert.Equal("新しい国語 三年.docx", file.FileName);
			// Before RequestDownload the file is only CanRequest and Download refuses it with a
			// service error.
			Assert.Throws<AccessReadingException>(() => client.Download(file.BookFileId));

			client.RequestDownload(file.BookFileId);
			Assert.Equal((int)BookFileStatus.CanDownload, client.BookFiles("B001").Single().Status);
			var bytes = client.Download(file.BookFileId);
			// A docx is a zip archive, so its first two bytes are "PK".
			Assert.Equal("PK", System.Text.Encoding.ASCII.GetString(bytes, 0, 2));
		}
	}
}
