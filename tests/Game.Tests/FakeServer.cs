using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Game.Tests
{
	/// <summary>
	/// The game server's part in tests: a local HTTP server on 127.0.0.1 that answers each path
	/// with the JSON a test gives, and records the requests it got.
	/// </summary>
	public sealed class FakeServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener ();
		readonly Dictionary<string, Func<string, string>> routes = new Dictionary<string, Func<string, string>> ();

		public readonly string Url;
		public readonly List<KeyValuePair<string, string>> Requests = new List<KeyValuePair<string, string>> ();
		public readonly Dictionary<string, string> Headers = new Dictionary<string, string> ();
		/// <summary>The Cookie header of each request, in order (null when none was sent).</summary>
		public readonly List<string> Cookies = new List<string> ();

		// One port for the whole run, as the game keeps one server domain: ApiManager caches each
		// request's URL on its first use.
		static int port;

		public FakeServer ()
		{
			if (port == 0) {
				var probe = new TcpListener (IPAddress.Loopback, 0);
				probe.Start ();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop ();
			}
			Url = "http://127.0.0.1:" + port;
			listener.Prefixes.Add (Url + "/");
			listener.Start ();
			new Thread (Serve) { IsBackground = true }.Start ();
		}

		/// <summary>Answers requests whose path ends with the suffix; the function gets the request body.</summary>
		public void On (string pathSuffix, Func<string, string> respond)
		{
			lock (routes) routes [pathSuffix] = respond;
		}

		public void On (string pathSuffix, string json) { On (pathSuffix, body => json); }

		void Serve ()
		{
			while (listener.IsListening) {
				HttpListenerContext context;
				try {
					context = listener.GetContext ();
				} catch (Exception) {
					return;
				}
				string body = new StreamReader (context.Request.InputStream).ReadToEnd ();
				string path = context.Request.Url.AbsolutePath;
				Func<string, string> respond = null;
				lock (routes) {
					lock (Requests) { Requests.Add (new KeyValuePair<string, string> (path, body)); Cookies.Add (context.Request.Headers ["Cookie"]); }
					foreach (var route in routes) if (path.EndsWith (route.Key)) respond = route.Value;
				}
				byte[] answer = Encoding.UTF8.GetBytes (respond == null ? "" : respond (body));
				try {
					context.Response.StatusCode = respond == null ? 404 : 200;
					foreach (var header in Headers) context.Response.Headers [header.Key] = header.Value;
					context.Response.ContentType = "application/json";
					context.Response.OutputStream.Write (answer, 0, answer.Length);
					context.Response.Close ();
				} catch (Exception) {
					return;	// the test ended and stopped the server while this request was answered
				}
			}
		}

		public void Dispose ()
		{
			listener.Stop ();
			listener.Close ();
		}
	}
}
