// Stand-in for the promo web server (outside service): a local HttpListener answering with the promo JSON and images it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public sealed class PromoServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly string json;
	readonly Dictionary<string, byte[]> images;

	/// "http://127.0.0.1:PORT/": set it as PromoDisplay.baseURL.
	public string baseURL { get; private set; }

	/// Each request received, as "METHOD /path body", in order.
	public readonly List<string> requests = new List<string>();

	public PromoServer(string json, Dictionary<string, byte[]> images)
	{
		this.json = json;
		this.images = images ?? new Dictionary<string, byte[]>();
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		baseURL = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(baseURL);
		listener.Start();
		Task.Run(Serve);
	}

	async Task Serve()
	{
		while (listener.IsListening) {
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); }
			catch (Exception) { return; } // stopped
			try { Answer(context); }
			catch (Exception) { } // the client went away
		}
	}

	void Answer(HttpListenerContext context)
	{
		var request = context.Request;
		string body;
		using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
		// Repeated slashes count as one, as on common web servers ("base/" + "/imgs/x").
		string path = "/" + string.Join("/", request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries));
		lock (requests) requests.Add(request.HttpMethod + " " + path + " " + body);

		byte[] answer = null;
		string type = null;
		if (request.HttpMethod == "POST" && path == "/") {
			answer = Encoding.UTF8.GetBytes(json);
			type = "application/json";
		}
		else if (request.HttpMethod == "GET" && path.StartsWith("/imgs/") &&
			images.TryGetValue(Uri.UnescapeDataString(path.Substring(6)), out answer)) {
			type = "application/octet-stream";
		}

		var response = context.Response;
		if (answer == null) {
			response.StatusCode = 404;
			answer = Encoding.UTF8.GetBytes("Not found");
			type = "text/plain";
		}
		response.ContentType = type;
		response.ContentLength64 = answer.Length;
		response.OutputStream.Write(answer, 0, answer.Length);
		response.Close();
	}

	public void Dispose()
	{
		listener.Close();
	}
}
