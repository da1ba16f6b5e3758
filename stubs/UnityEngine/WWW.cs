// Part of the stand-in for the Unity engine: WWW and WWWForm, real HTTP requests with HttpClient (and file:// reads).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	/// <summary>A request that starts when it is made (GET, or POST when there is data) and is done some frames later; a coroutine can wait on it.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client_ = new HttpClient();
		readonly CancellationTokenSource cancel_ = new CancellationTokenSource();
		readonly string url_;
		byte[] bytes_ = new byte[0];
		string error_;
		Dictionary<string, string> response_headers_ = new Dictionary<string, string>();
		volatile bool done_;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			url_ = url;
			Task.Run(() => Run(url, postData, headers));
		}

		async Task Run(string url, byte[] post_data, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || Path.IsPathRooted(url))
				{
					string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
					if (File.Exists(path))
					{
						bytes_ = File.ReadAllBytes(path);
					}
					else
					{
						error_ = "Couldn't open file " + path;
					}
					return;
				}
				HttpRequestMessage request = new HttpRequestMessage(post_data == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (post_data != null)
				{
					request.Content = new ByteArrayContent(post_data);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> header in headers)
					{
						if (request.Content != null && header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
						{
							request.Content.Headers.Remove(header.Key);
							request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
						}
						else
						{
							request.Headers.TryAddWithoutValidation(header.Key, header.Value);
						}
					}
				}
				using (HttpResponseMessage response = await client_.SendAsync(request, cancel_.Token))
				{
					Dictionary<string, string> received = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					received["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
					{
						received[header.Key] = string.Join(", ", header.Value);
					}
					foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
					{
						received[header.Key] = string.Join(", ", header.Value);
					}
					bytes_ = await response.Content.ReadAsByteArrayAsync();
					response_headers_ = received;
					if (!response.IsSuccessStatusCode)
					{
						error_ = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				error_ = e is OperationCanceledException ? "Aborted" : e.Message;
			}
			finally
			{
				done_ = true;
			}
		}

		public string url
		{
			get { return url_; }
		}

		public bool isDone
		{
			get { return done_; }
		}

		/// <summary>
		/// Progress jumps from 0 to 1 when the request ends and never shows anything in between. In
		/// Unity, progress rises as the download goes on. uploadProgress below behaves the same
		/// way.
		/// </summary>
		public float progress
		{
			get { return done_ ? 1f : 0f; }
		}

		public float uploadProgress
		{
			get { return done_ ? 1f : 0f; }
		}

		/// <summary>Null when the request succeeded; else what went wrong, e.g. "404 Not Found" (text still holds the body).</summary>
		public string error
		{
			get { return done_ ? error_ : null; }
		}

		public byte[] bytes
		{
			get { return done_ ? bytes_ : new byte[0]; }
		}

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public Dictionary<string, string> responseHeaders
		{
			get { return done_ ? response_headers_ : new Dictionary<string, string>(); }
		}

		public override bool keepWaiting
		{
			get { return !done_; }
		}

		public void Dispose()
		{
			if (!done_)
			{
				cancel_.Cancel();
			}
		}

		public static string EscapeURL(string s)
		{
			return EscapeURL(s, Encoding.UTF8);
		}

		public static string EscapeURL(string s, Encoding e)
		{
			return HttpUtility.UrlEncode(s, e);
		}

		public static string UnEscapeURL(string s)
		{
			return HttpUtility.UrlDecode(s, Encoding.UTF8);
		}
	}

	/// <summary>Form fields sent url-encoded.</summary>
	public class WWWForm
	{
		readonly StringBuilder fields_ = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (fields_.Length > 0)
			{
				fields_.Append('&');
			}
			fields_.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(fields_.ToString()); }
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}
	}
}
