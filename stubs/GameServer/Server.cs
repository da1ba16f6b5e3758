// Stand-in for the game's server: a plain HttpListener on 127.0.0.1 answering each request path from a file of its data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServer
{
	/// <summary>
	/// A request the server saw.
	/// </summary>
	public class Request
	{
		public string Method;
		public string Path;
		public string Body;
		public Dictionary<string, string> Headers;
	}

	/// <summary>
	/// Answers `path` from `dataDir/path.json` (or `dataDir/path` for a file with its own extension, as under resource/ and
	/// html/); a segment with no file or folder of its own falls back to `_`. Anything else is a 404 with the game's error JSON.
	/// The n-th request of a path is answered from `path.n.json` where there is one: what the server hands out once (the day's
	/// login bonus and the unseen stories in the first api/title/home).
	/// </summary>
	public class Server : IDisposable
	{
		private readonly string data_dir_;
		private readonly List<Request> requests_ = new List<Request>();
		private readonly Dictionary<string, int> counts_ = new Dictionary<string, int>();
		private HttpListener listener_;

		/// <summary>A server in maintenance: each api request answers 503 with the game's maintenance error (code 9010). Set by
		/// GAME_SERVER_MAINTENANCE=1 or a test's own call.</summary>
		public bool Maintenance = Environment.GetEnvironmentVariable("GAME_SERVER_MAINTENANCE") == "1";

		public Server(string dataDir)
		{
			data_dir_ = System.IO.Path.GetFullPath(dataDir);
		}

		/// <summary>"http://127.0.0.1:port/"</summary>
		public string Url { get; private set; }

		public IReadOnlyList<Request> Requests
		{
			get
			{
				lock (requests_)
				{
					return requests_.ToArray();
				}
			}
		}

		public void Start()
		{
			for (int attempt = 0; listener_ == null; attempt++)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();

				HttpListener listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				try
				{
					listener.Start();
				}
				catch (HttpListenerException)
				{
					// another program took the port in between
					listener.Close();
					if (attempt >= 10)
					{
						throw;
					}
					continue;
				}
				listener_ = listener;
				Url = "http://127.0.0.1:" + port + "/";
			}
			Task.Run(Listen);
		}

		public void Dispose()
		{
			if (listener_ != null)
			{
				listener_.Close();
				listener_ = null;
			}
		}

		private async Task Listen()
		{
			HttpListener listener = listener_;
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception)
				{
					// closed
					return;
				}
				_ = Task.Run(() => Answer(context));
			}
		}

		private void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string path = Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/');
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string key in request.Headers.AllKeys)
			{
				headers[key] = request.Headers[key];
			}
			int count;
			lock (requests_)
			{
				requests_.Add(new Request { Method = request.HttpMethod, Path = path, Body = body, Headers = headers });
				counts_.TryGetValue(path, out count);
				counts_[path] = ++count;
			}

			HttpListenerResponse response = context.Response;
			try
			{
				string file = Find(data_dir_, path.TrimEnd('/').Split('/'), 0, count);
				byte[] content;
				if (Maintenance && path.StartsWith("api/"))
				{
					response.StatusCode = 503;
					response.ContentType = "application/json; charset=utf-8";
					content = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new Dictionary<string, object> { { "code", 9010 }, { "message", "ただいまメンテナンス中です。\nしばらくお待ちください。" } }));
				}
				else if (file == null)
				{
					response.StatusCode = 404;
					response.ContentType = "application/json; charset=utf-8";
					content = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new Dictionary<string, object> { { "code", 404 }, { "message", "not found: " + path } }));
				}
				else
				{
					response.ContentType = ContentType(file);
					content = File.ReadAllBytes(file);
					string device;
					if (file.EndsWith(".json") && headers.TryGetValue("deviceId", out device))
					{
						// an account of the asking device names it: the device id the request came with
						content = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(content).Replace("{deviceId}", device));
					}
				}
				response.ContentLength64 = content.Length;
				response.OutputStream.Write(content, 0, content.Length);
			}
			finally
			{
				response.Close();
			}
		}

		/// <summary>
		/// The file that answers segments[index..] under dir, or null (count: the how-many-th request of the path this is).
		/// </summary>
		private static string Find(string dir, string[] segments, int index, int count)
		{
			string segment = segments[index];
			bool named = segment.Length > 0 && segment != "." && segment != ".." && segment.IndexOf('\\') < 0;
			if (index == segments.Length - 1)
			{
				string[] candidates = named
					? new string[] { segment + "." + count + ".json", segment + ".json", segment, "_.json", "_" }
					: new string[] { "_.json", "_" };
				foreach (string candidate in candidates)
				{
					string file = System.IO.Path.Combine(dir, candidate);
					if (File.Exists(file))
					{
						return file;
					}
				}
				return null;
			}
			foreach (string candidate in named ? new string[] { segment, "_" } : new string[] { "_" })
			{
				string sub = System.IO.Path.Combine(dir, candidate);
				if (Directory.Exists(sub))
				{
					string file = Find(sub, segments, index + 1, count);
					if (file != null)
					{
						return file;
					}
				}
			}
			return null;
		}

		private static string ContentType(string file)
		{
			switch (System.IO.Path.GetExtension(file).ToLowerInvariant())
			{
				case ".json":
					return "application/json; charset=utf-8";
				case ".html":
				case ".htm":
					return "text/html; charset=utf-8";
				case ".txt":
					return "text/plain; charset=utf-8";
				default:
					return "application/octet-stream";
			}
		}
	}
}
