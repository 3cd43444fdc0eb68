/*
 * Wraps the book service's HTTP endpoints in blocking methods. Each call builds a request relative
 * to the base address through Send and passes the response through Check; data calls then
 * deserialize the JSON body into the requested type with Read.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using East.WordTalker.Common;

namespace East.WordTalker.AccessReading
{
	/// <summary>
	/// Book service calls: JSON over HTTP, Credential sent as Basic authentication on every call. A 400 answer
	/// throws AccessReadingException with the service's message; a failed connection throws HttpRequestException.
	/// </summary>
	public class AccessReadingClient
	{
		/// <summary>
		/// One static HttpClient serves every instance, so calls reuse its connections instead of
		/// each client opening its own.
		/// </summary>
		static readonly HttpClient httpClient = new HttpClient();
		readonly Uri baseUri;

		public NetworkCredential Credential { get; }

		public AccessReadingClient(Uri baseUri, NetworkCredential credential)
		{
			this.baseUri = baseUri;
			this.Credential = credential;
		}

		public bool Ping()
		{
			// Skips Check, so any failing status, 400 included, just returns false.
			return this.Send(HttpMethod.Get, "ping").IsSuccessStatusCode;
		}

		/// <summary>
		/// False when the service refuses the credential (401).
		/// </summary>
		public bool TryLogin()
		{
			var response = this.Send(HttpMethod.Get, "login");
			if (response.StatusCode == HttpStatusCode.Unauthorized)
			{
				return false;
			}
			Check(response);
			return true;
		}

		public List<Grade> Grades()
		{
			return this.Get<List<Grade>>("grades");
		}

		public List<Book> SearchBook(string keyword, BookKinds kind, Grade grade, FileFormat format, bool withFiles)
		{
			// A null keyword or grade is sent as an empty value; enums and the flag use their
			// ToString text, so withFiles is True or False.
			return this.Get<List<Book>>(string.Format("books?keyword={0}&kind={1}&grade={2}&format={3}&withFiles={4}",
				Uri.EscapeDataString(keyword ?? ""), kind, Uri.EscapeDataString(grade?.GradeId ?? ""), format, withFiles));
		}

		public BookDetailInfo BookDetail(string bookId)
		{
			return this.Get<BookDetailInfo>("books/" + Uri.EscapeDataString(bookId));
		}

		public List<BookFileInfo> BookFiles(string bookId)
		{
			return this.Get<List<BookFileInfo>>("books/" + Uri.EscapeDataString(bookId) + "/files");
		}

		/// <summary>
		/// Asks the service to prepare a file; it can be downloaded once its Status is CanDownload.
		/// </summary>
		public void RequestDownload(string fileId)
		{
			Check(this.Send(HttpMethod.Post, "files/" + Uri.EscapeDataString(fileId) + "/request"));
		}

		public byte[] Download(string fileId)
		{
			return Check(this.Send(HttpMethod.Get, "files/" + Uri.EscapeDataString(fileId))).Content.ReadAsByteArrayAsync().WaitAndResult();
		}

		T Get<T>(string path)
		{
			return Read<T>(Check(this.Send(HttpMethod.Get, path)));
		}

		HttpResponseMessage Send(HttpMethod method, string path)
		{
			// Relative resolution drops the base's last segment unless it ends with a slash: a
			// base ending in /api/ gives /api/grades, while one ending in /api gives /grades.
			var request = new HttpRequestMessage(method, new Uri(this.baseUri, path));
			if (method == HttpMethod.Post)
			{
				request.Content = new ByteArrayContent(new byte[0]);
			}
			// User name and password are joined with a colon and Base64-encoded from UTF-8, so
			// user ab with password cd sends YWI6Y2Q=.
			request.Headers.Authorization = new AuthenticationHeaderValue("Basic",
				Convert.ToBase64String(Encoding.UTF8.GetBytes(this.Credential.UserName + ":" + this.Credential.Password)));
			return httpClient.SendAsync(request).WaitAndResult();
		}

		static HttpResponseMessage Check(HttpResponseMessage response)
		{
			// Only a 400 body is read as an Error; for any other failing status,
			// EnsureSuccessStatusCode throws.
			if (response.StatusCode == HttpStatusCode.BadRequest)
			{
				throw new AccessReadingException(Read<Error>(response).Message);
			}
			return response.EnsureSuccessStatusCode();
		}

		static T Read<T>(HttpResponseMessage response)
		{
			using (var stream = response.Content.ReadAsStreamAsync().WaitAndResult())
			{
				return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
			}
		}

		[DataContract]
		class Error
		{
			[DataMember]
			public string Message { get; set; }
		}
	}
}
