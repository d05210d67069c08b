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
		// One listener on one port for the whole run, as the game keeps one server domain (ApiManager
		// caches each request's URL on its first use); the server of the test that runs answers through
		// it. (Closing a listener and opening another on the same port races in the framework: a request
		// may meet the closed one, and an answer may be torn.)
		static readonly object gate = new object ();
		static HttpListener listener;
		static string url;
		static FakeServer current;

		readonly Dictionary<string, Func<string, string>> routes = new Dictionary<string, Func<string, string>> ();

		public readonly string Url;
		public readonly List<KeyValuePair<string, string>> Requests = new List<KeyValuePair<string, string>> ();
		public readonly Dictionary<string, string> Headers = new Dictionary<string, string> ();
		/// <summary>The Cookie header of each request, in order (null when none was sent).</summary>
		public readonly List<string> Cookies = new List<string> ();

		public FakeServer ()
		{
			lock (gate) {
				if (listener == null) {
					var probe = new TcpListener (IPAddress.Loopback, 0);
					probe.Start ();
					url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
					probe.Stop ();
					listener = new HttpListener ();
					listener.Prefixes.Add (url + "/");
					listener.Start ();
					new Thread (Serve) { IsBackground = true }.Start ();
				}
				current = this;
			}
			Url = url;
		}

		/// <summary>Answers requests whose path ends with the suffix; the function gets the request body.</summary>
		public void On (string pathSuffix, Func<string, string> respond)
		{
			lock (routes) routes [pathSuffix] = respond;
		}

		public void On (string pathSuffix, string json) { On (pathSuffix, body => json); }

		// A request that comes while no test's server is up is answered 404 and recorded nowhere.
		static void Serve ()
		{
			while (true) {
				HttpListenerContext context = listener.GetContext ();
				FakeServer server;
				lock (gate) server = current;
				try {
					string body = new StreamReader (context.Request.InputStream).ReadToEnd ();
					Func<string, string> respond = server == null ? null : server.Record (context, body);
					byte[] answer = Encoding.UTF8.GetBytes (respond == null ? "" : respond (body));
					context.Response.StatusCode = respond == null ? 404 : 200;
					if (server != null) foreach (var header in server.Headers) context.Response.Headers [header.Key] = header.Value;
					context.Response.ContentType = "application/json";
					context.Response.OutputStream.Write (answer, 0, answer.Length);
					context.Response.Close ();
				} catch (Exception) {
					// The client went away (its request was aborted) while this one was read or answered.
				}
			}
		}

		// Records the request and gives the route that answers it (null when none does).
		Func<string, string> Record (HttpListenerContext context, string body)
		{
			string path = context.Request.Url.AbsolutePath;
			Func<string, string> respond = null;
			lock (routes) {
				lock (Requests) { Requests.Add (new KeyValuePair<string, string> (path, body)); Cookies.Add (context.Request.Headers ["Cookie"]); }
				foreach (var route in routes) if (path.EndsWith (route.Key)) respond = route.Value;
			}
			return respond;
		}

		public void Dispose ()
		{
			lock (gate) if (current == this) current = null;
		}
	}
}
