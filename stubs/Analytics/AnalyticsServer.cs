// Stand-in for the analytics service that Metrics posts its events to: an HTTP listener on 127.0.0.1 that keeps
// the "json" field of each post and answers "success" (Metrics keeps an event for later when the answer is "failure").
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class AnalyticsServer
{
	public readonly int Port;
	public readonly ConcurrentQueue<string> Received = new ConcurrentQueue<string>();
	public string Reply = "success";
	HttpListener listener;

	public AnalyticsServer(int port = 0)
	{
		if (port == 0) { var t = new TcpListener(IPAddress.Loopback, 0); t.Start(); port = ((IPEndPoint)t.LocalEndpoint).Port; t.Stop(); }
		Port = port;
		Start();
	}

	// The address to give Metrics.URL.
	public string Url { get { return "http://127.0.0.1:" + Port + "/santaapi/api/json/v2"; } }

	public void Start()
	{
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
		listener.Start();
		var l = listener;
		Task.Run(async () =>
		{
			while (true)
			{
				HttpListenerContext c;
				try { c = await l.GetContextAsync(); } catch { return; }
				string body = new StreamReader(c.Request.InputStream).ReadToEnd();
				foreach (string field in body.Split('&'))
					if (field.StartsWith("json=")) Received.Enqueue(WebUtility.UrlDecode(field.Substring(5)));
				byte[] answer = Encoding.UTF8.GetBytes(Reply);
				c.Response.OutputStream.Write(answer, 0, answer.Length);
				c.Response.Close();
			}
		});
	}

	// Stopped, the port refuses connections.
	public void Stop() { listener.Close(); }
}
