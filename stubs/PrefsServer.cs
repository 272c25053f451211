// Stand-in for the game's prefs server (a PHP service this machine lacks). On 127.0.0.1 it keeps each
// uid's key/value pairs in memory: GET ?uid=N answers them form-encoded, and a POST of a form with uid
// and the pairs replaces them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

public static class PrefsServer
{
	static readonly ConcurrentDictionary<string, Dictionary<string, string>> users = new ConcurrentDictionary<string, Dictionary<string, string>>();

	// Starts on a free port and gives the address to fetch from and post to.
	public static string Start()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(() => { while (true) Answer(listener.GetContext()); }) { IsBackground = true }.Start();
		return "http://127.0.0.1:" + port + "/prefs.php";
	}

	static void Answer(HttpListenerContext c)
	{
		string body = "";
		if (c.Request.HttpMethod == "POST")
		{
			var form = HttpUtility.ParseQueryString(new StreamReader(c.Request.InputStream).ReadToEnd());
			users[form["uid"]] = form.AllKeys.Where(k => k != "uid").ToDictionary(k => k, k => form[k]);
		}
		else if (users.TryGetValue(c.Request.QueryString["uid"] ?? "", out var values))
			body = string.Join("&", values.Select(v => Uri.EscapeDataString(v.Key) + "=" + Uri.EscapeDataString(v.Value)));
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		c.Response.OutputStream.Write(bytes, 0, bytes.Length);
		c.Response.Close();
	}
}
