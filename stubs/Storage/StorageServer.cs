// Stand-in for the OSS storage service, on this machine: keeps what it is sent. PUT "/<bucket>/<object>" keeps the body
// under "<bucket>/<object>", GET gives it back (404 when there is none), DELETE drops it.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class StorageServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	public readonly ConcurrentDictionary<string, byte[]> Objects = new ConcurrentDictionary<string, byte[]>();
	public int Port { get; private set; }
	/// <summary>The endpoint for the game's AliyunEndPoint setting.</summary>
	public string EndPoint { get { return "http://localhost:" + Port; } }

	public StorageServer()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		listener.Prefixes.Add("http://*:" + Port + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		try
		{
			while (true)
			{
				var c = listener.GetContext();
				string key = c.Request.Url.AbsolutePath.Substring(1);
				byte[] body;
				if (c.Request.HttpMethod == "PUT")
				{
					var ms = new MemoryStream();
					c.Request.InputStream.CopyTo(ms);
					Objects[key] = ms.ToArray();
				}
				else if (c.Request.HttpMethod == "DELETE") Objects.TryRemove(key, out body);
				else if (Objects.TryGetValue(key, out body)) c.Response.OutputStream.Write(body, 0, body.Length);
				else c.Response.StatusCode = 404;
				c.Response.Close();
			}
		}
		catch (HttpListenerException) { }
		catch (ObjectDisposedException) { }
	}

	public void Dispose() { listener.Close(); }
}
