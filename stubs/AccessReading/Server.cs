// Stand-in for the book service the add-in's AccessReading client talks to (a server that can't be had here):
// JSON over HTTP from a folder (users.json, grades.json, books.json, files.json and the book files).
// Run: AccessReadingServer.exe <dataFolder> <port>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace AccessReadingServer
{
	public class Server
	{
		readonly HttpListener listener = new HttpListener();
		readonly JavaScriptSerializer json = new JavaScriptSerializer();
		readonly HashSet<string> requested = new HashSet<string>();
		string folder;

		static void Main(string[] args)
		{
			new Server().Start(args[0], int.Parse(args[1]));
			Console.WriteLine("Listening on http://localhost:{0}/", args[1]);
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start(string folder, int port)
		{
			this.folder = folder;
			listener.Prefixes.Add("http://localhost:" + port + "/");
			listener.Start();
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext c;
					try { c = listener.GetContext(); } catch { return; }
					try { Handle(c); }
					catch (Exception ex) { try { Send(c, 500, new { ex.Message }); } catch { } }
				}
			}) { IsBackground = true }.Start();
		}

		public void Stop() => listener.Close();

		List<Dictionary<string, object>> Load(string name) =>
			json.Deserialize<List<Dictionary<string, object>>>(File.ReadAllText(Path.Combine(folder, name)));

		void Handle(HttpListenerContext c)
		{
			var path = c.Request.Url.AbsolutePath.Trim('/').Split('/');
			var q = c.Request.QueryString;
			if (path[0] == "ping") { Send(c, 200, "{}"); return; }
			if (!Authorized(c.Request.Headers["Authorization"])) { Send(c, 401, "{}"); return; }
			var post = c.Request.HttpMethod == "POST";
			var files = Load("files.json");
			files.ForEach(f => { if (requested.Contains((string)f["BookFileId"])) f["Status"] = 3; });
			var id = path.Length > 1 ? path[1] : null;
			if (path[0] == "login" && !post) Send(c, 200, "{}");
			else if (path[0] == "grades" && !post) Send(c, 200, File.ReadAllText(Path.Combine(folder, "grades.json")));
			else if (path[0] == "books" && id == null && !post)
			{
				bool Is(string value, object field) => value == null || value == "All" || value == "0" || value == "" || value.Equals(field as string, StringComparison.OrdinalIgnoreCase);
				var keyword = q["keyword"] ?? "";
				var books = Load("books.json").Where(b => Is(q["kind"], b["Kind"]) && Is(q["grade"], b["GradeId"])
					&& (((string)b["Title"]).Contains(keyword) || ((string)b["Author"]).Contains(keyword))).ToList();
				books.ForEach(b => b["HasBookFiles"] = files.Any(f => f["BookId"].Equals(b["BookId"]) && Is(q["format"], f["FileFormat"])));
				Send(c, 200, books.Where(b => (bool)b["HasBookFiles"] || !"true".Equals(q["withFiles"], StringComparison.OrdinalIgnoreCase)));
			}
			else if (path[0] == "books" && !post)
			{
				var book = Load("books.json").FirstOrDefault(b => b["BookId"].Equals(id));
				if (book == null) Send(c, 400, new { Message = "書籍が見つかりません。" });
				else Send(c, 200, path.Length > 2 ? (object)files.Where(f => f["BookId"].Equals(id)) : book);
			}
			else if (path[0] == "files" && id != null)
			{
				var file = files.FirstOrDefault(f => f["BookFileId"].Equals(id));
				if (file == null) Send(c, 400, new { Message = "ファイルが見つかりません。" });
				else if (post) { requested.Add(id); Send(c, 200, "{}"); }
				else if (!requested.Contains(id)) Send(c, 400, new { Message = "ダウンロードが要求されていません。" });
				else Send(c, 200, File.ReadAllBytes(Path.Combine(folder, (string)file["File"])));
			}
			else Send(c, 404, "{}");
		}

		bool Authorized(string header)
		{
			if (header == null || !header.StartsWith("Basic ")) return false;
			var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(new[] { ':' }, 2);
			var users = json.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(folder, "users.json")));
			return pair.Length == 2 && users.TryGetValue(pair[0], out var password) && password == pair[1];
		}

		void Send(HttpListenerContext c, int status, object body)
		{
			var bytes = body as byte[] ?? Encoding.UTF8.GetBytes(body as string ?? json.Serialize(body));
			c.Response.StatusCode = status;
			c.Response.ContentType = body is byte[] ? "application/octet-stream" : "application/json; charset=utf-8";
			c.Response.OutputStream.Write(bytes, 0, bytes.Length);
			c.Response.Close();
		}
	}
}
