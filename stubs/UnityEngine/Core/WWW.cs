// Stand-ins for UnityEngine.WWW and UnityEngine.Networking.UnityWebRequest: a request is carried out at once and
// synchronously (isDone is true after construction or Send): http(s) through System.Net.Http, "file://" and plain paths
// from disk, "jar:file://<apk>!/assets/<path>" from <streamingAssetsPath>/<path>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine.StandIn
{
	internal static class Fetch
	{
		/// <summary>
		/// Unity's WWW and UnityWebRequest have no timeout by default; here a request stops after
		/// 30 seconds with "The request timed out".
		/// </summary>
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		internal static string LocalPath(string url)
		{
			if (url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase))
			{
				int i = url.IndexOf("!/assets/", StringComparison.Ordinal);
				return (i < 0 ? url.Substring(11) : Application.streamingAssetsPath + "/" + url.Substring(i + 9)).Split('?')[0];
			}
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				// A query (the game's "?v=" cache breaker) is not part of a local file's name.
				var p = Uri.UnescapeDataString(url.Substring(7).Split('?')[0]);
				return p.Length > 2 && p[0] == '/' && p[2] == ':' ? p.Substring(1) : p;
			}
			return url;
		}

		// Returns the body; error is null on success.
		internal static byte[] Run(string url, string method, byte[] body, IDictionary<string, string> headers, out string error, out long code, Dictionary<string, string> responseHeaders)
		{
			error = null; code = 0;
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				try
				{
					using (var req = new HttpRequestMessage(new HttpMethod(method), url))
					{
						if (body != null) req.Content = new ByteArrayContent(body);
						if (headers != null)
							foreach (var h in headers)
								if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
								{
									req.Content.Headers.Remove(h.Key);
									req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
								}
						using (var resp = http.Send(req))
						{
							code = (int)resp.StatusCode;
							foreach (var h in resp.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
							foreach (var h in resp.Content.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
							var ms = new MemoryStream();
							resp.Content.ReadAsStream().CopyTo(ms);
							if (!resp.IsSuccessStatusCode) error = code + " " + resp.ReasonPhrase;
							return ms.ToArray();
						}
					}
				}
				catch (Exception e)
				{
					error = e is TaskCanceledException ? "The request timed out" : (e.InnerException ?? e).Message;
					return new byte[0];
				}
			}
			var path = LocalPath(url);
			try { return File.ReadAllBytes(path); }
			catch (Exception) { error = "Couldn't open file " + path; return new byte[0]; }
		}
	}
}

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly string address;
		readonly byte[] content;
		readonly string failure;
		AssetBundle bundle;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			address = url;
			content = Fetch.Run(url, postData == null ? "GET" : "POST", postData, headers, out failure, out long code, new Dictionary<string, string>());
		}

		public override bool keepWaiting { get { return false; } }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public int size { get { return content.Length; } }
		public string error { get { return failure; } }
		public byte[] bytes { get { return content; } }
		public string text { get { using (var r = new StreamReader(new MemoryStream(content), Encoding.UTF8, true)) return r.ReadToEnd(); } }
		/// <summary>
		/// The downloaded bytes are not decoded: this gives a blank texture named after the file,
		/// where Unity builds the texture from the image data.
		/// </summary>
		public Texture2D texture { get { return (Texture2D)AssetFile.Blank(typeof(Texture2D), Path.GetFileNameWithoutExtension(address)); } }
		public AssetBundle assetBundle
		{
			get
			{
				if (bundle != null) return bundle;
				// The body is read as a zip archive, not in Unity's bundle format, and a failed
				// read is tried again on the next access because bundle stays null.
				try { bundle = AssetBundle.FromZip(content, Path.GetFileName(address)); }
				catch (InvalidDataException) { Debug.LogError(address + " holds no bundle (not a zip archive)"); }
				return bundle;
			}
		}
		/// <summary>
		/// This does nothing, where Unity aborts the download and frees its data.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s) { return System.Web.HttpUtility.UrlEncode(s, Encoding.UTF8); }
		public static string UnEscapeURL(string s) { return System.Web.HttpUtility.UrlDecode(s, Encoding.UTF8); }
	}
}

namespace UnityEngine.Networking
{
	public class UploadHandler
	{
		internal byte[] payload;
		public string contentType { get; set; }
	}
	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { payload = data; }
	}

	public class UnityWebRequest : IDisposable
	{
		readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
		public string url { get; set; }
		public string method { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public string error { get; private set; }
		public bool isError { get; private set; }
		public bool isDone { get; private set; }

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public static UnityWebRequest Put(string uri, byte[] bodyData) { return new UnityWebRequest(uri, "PUT") { uploadHandler = new UploadHandlerRaw(bodyData) }; }
		public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }
		public AsyncOperation Send()
		{
			var headers = new Dictionary<string, string>(requestHeaders);
			if (uploadHandler?.contentType != null && !headers.ContainsKey("Content-Type")) headers["Content-Type"] = uploadHandler.contentType;
			Fetch.Run(url, method, uploadHandler?.payload, headers, out var err, out var code, new Dictionary<string, string>());
			error = err;
			isError = err != null && code == 0;
			isDone = true;
			return new AsyncOperation().Complete();
		}
		public void Dispose() { }
	}
}
