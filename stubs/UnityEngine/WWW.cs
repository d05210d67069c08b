// Part of the Unity engine stand-in: web requests, sent for real with System.Net.Http; a coroutine that yields one waits until it ends.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		// Like Unity's WWW, keeps no cookies: a Cookie header goes out only when the caller sets one.
		static readonly HttpClient client = new HttpClient (new HttpClientHandler { UseCookies = false });
		static readonly List<WWW> inFlight = new List<WWW> ();

		readonly CancellationTokenSource cancel = new CancellationTokenSource ();
		readonly Task task;
		byte[] data;
		string errorValue;
		Dictionary<string, string> headers = new Dictionary<string, string> ();
		AssetBundle bundle;
		readonly string cacheVersion;

		public WWW (string url) : this (url, null, null) { }

		public WWW (string url, WWWForm form) : this (url, form.data, form.headers) { }

		public WWW (string url, byte[] postData) : this (url, postData, null) { }

		public WWW (string url, byte[] postData, Dictionary<string, string> headers) : this (url, postData, headers, null) { }

		WWW (string url, byte[] postData, Dictionary<string, string> headers, string cacheVersion)
		{
			this.url = url;
			this.cacheVersion = cacheVersion;
			task = Send (url, postData, headers);
			lock (inFlight) inFlight.Add (this);
		}

		async Task Send (string address, byte[] postData, Dictionary<string, string> requestHeaders)
		{
			try {
				var request = new HttpRequestMessage (postData == null ? HttpMethod.Get : HttpMethod.Post, address);
				if (postData != null) request.Content = new ByteArrayContent (postData);
				if (requestHeaders != null) {
					foreach (var h in requestHeaders) {
						if (!request.Headers.TryAddWithoutValidation (h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation (h.Key, h.Value);
					}
				}
				using (HttpResponseMessage response = await client.SendAsync (request, cancel.Token).ConfigureAwait (false)) {
					var got = new Dictionary<string, string> ();
					got ["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					// Header names are upper-cased; of a repeated header the last value is kept.
					foreach (var h in response.Headers) foreach (string v in h.Value) got [h.Key.ToUpperInvariant ()] = v;
					foreach (var h in response.Content.Headers) foreach (string v in h.Value) got [h.Key.ToUpperInvariant ()] = v;
					data = await response.Content.ReadAsByteArrayAsync ().ConfigureAwait (false);
					headers = got;
					if (!response.IsSuccessStatusCode) errorValue = (int)response.StatusCode + " " + response.ReasonPhrase;
					else if (cacheVersion != null) Caching.Add (url, cacheVersion);
				}
			} catch (OperationCanceledException) {
				errorValue = "Request aborted";
			} catch (Exception e) {
				errorValue = e.InnerException?.Message ?? e.Message;
			}
		}

		// Decodes %xx escapes and '+' as a space.
		public static string UnEscapeURL (string s) { return System.Net.WebUtility.UrlDecode (s); }

		public static WWW LoadFromCacheOrDownload (string url, int version) { return Cached (url, version.ToString ()); }

		public static WWW LoadFromCacheOrDownload (string url, Hash128 hash, uint crc) { return Cached (url, hash.ToString ()); }

		static WWW Cached (string url, string version) { return new WWW (url, null, null, version); }

		public string url { get; }

		public bool isDone { get { return task.IsCompleted; } }

		public float progress { get { return isDone ? 1f : 0f; } }

		public override bool keepWaiting { get { return !isDone; } }

		// Null when the request succeeded.
		public string error { get { return isDone ? errorValue : null; } }

		public byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }

		public string text
		{
			get {
				byte[] b = bytes;
				int skip = b.Length >= 3 && b [0] == 0xEF && b [1] == 0xBB && b [2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString (b, skip, b.Length - skip);
			}
		}

		public Dictionary<string, string> responseHeaders { get { return isDone ? headers : new Dictionary<string, string> (); } }

		public Texture2D texture
		{
			get {
				var t = new Texture2D (2, 2);
				t.LoadImage (bytes);
				return t;
			}
		}

		// The bundle's data is not read (see AssetBundle); a failed download has none.
		public AssetBundle assetBundle
		{
			get {
				if (!isDone || errorValue != null) return null;
				if (bundle == null) {
					string path = new Uri (url).AbsolutePath;
					bundle = new AssetBundle (path.Substring (path.LastIndexOf ('/') + 1));
				}
				return bundle;
			}
		}

		public void Dispose ()
		{
			if (!task.IsCompleted) cancel.Cancel ();
		}

		// A request is in flight (stand-in only: the host counts it as something that waits).
		internal static bool Pending
		{
			get {
				lock (inFlight) return inFlight.Exists (w => !w.task.IsCompleted);
			}
		}

		// Lets every request in flight end, aborting those still going after a few seconds, so that
		// none of them reaches a server after a fresh run has begun (stand-in only, called by the
		// host's reset).
		internal static void EndAll ()
		{
			WWW[] pending;
			lock (inFlight) {
				pending = inFlight.ToArray ();
				inFlight.Clear ();
			}
			Task[] tasks = Array.ConvertAll (pending, w => w.task);
			if (Task.WaitAll (tasks, TimeSpan.FromSeconds (2))) return;
			foreach (WWW w in pending) w.cancel.Cancel ();
			Task.WaitAll (tasks);
		}

		// Waits up to the given real time for a request in flight to end, so that frames keep pace
		// with the network while something waits on it (stand-in only, called by the host).
		internal static void WaitForRequests (float seconds)
		{
			Task[] pending;
			lock (inFlight) {
				inFlight.RemoveAll (w => w.task.IsCompleted);
				pending = inFlight.ConvertAll (w => w.task).ToArray ();
			}
			if (pending.Length > 0) Task.WaitAny (pending, TimeSpan.FromSeconds (seconds));
		}
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>> ();

		public void AddField (string fieldName, string value) { fields.Add (new KeyValuePair<string, string> (fieldName, value ?? "")); }

		public void AddField (string fieldName, int i) { AddField (fieldName, i.ToString ()); }

		// The fields, URL-encoded.
		public byte[] data
		{
			get {
				var sb = new StringBuilder ();
				foreach (var f in fields) {
					if (sb.Length > 0) sb.Append ('&');
					sb.Append (Uri.EscapeDataString (f.Key)).Append ('=').Append (Uri.EscapeDataString (f.Value));
				}
				return Encoding.UTF8.GetBytes (sb.ToString ());
			}
		}

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}
}
