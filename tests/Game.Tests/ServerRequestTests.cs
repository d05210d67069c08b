/*
 * Exercises the JSON server request against a fake server. The tests cover the parsed success
 * payload, sending a stored cookie back, repeated sends after failure and handling of error codes.
 * Each request runs as a coroutine, and frames are pumped until idle. Cookies are cleared before
 * and after the cookie tests so no session carries over between them.
 */
using System.Collections;
using Evmelio.Util;
using FenvaTo;
using FenvaTo.ServerRequest;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ServerRequestTests
	{
		/// <summary>
		/// Starts the request's coroutine and pumps up to 600 frames until nothing is pending, then
		/// returns the same request for checks.
		/// </summary>
		static ServerRequestJson Run (ServerRequestJson req)
		{
			CoroutineUtil.Start (req.Request ());
			Host.RunUntilIdle (600);
			return req;
		}

		[Fact]
		public void JsonRequestHandsOnParsedJsonAndSendsCookieBack ()
		{
			Host.Reset ();
			ServerRequest.ClearCookie ();
			using (var server = new FakeServer ()) {
				GameConfig.ServerDomain = server.Url;
				// Every reply sets this cookie, so the first request stores it and the second
				// sends it.
				server.Headers ["Set-Cookie"] = "sid=abc; domain=127.0.0.1; path=/";
				server.On ("/api/a", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"value\":7}");
				IDictionary got = null;
				ServerRequestJson first = ServerRequest.NewJsonRequest (GameConfig.ServerDomain + "/api/a");
				first.SuccessRequestEvent += (r, json) => got = json;
				Run (first);
				Run (ServerRequest.NewJsonRequest (GameConfig.ServerDomain + "/api/a"));

				Assert.Equal (7L, got ["value"]);
				// Each request carries a unity_version parameter.
				Assert.Contains ("unity_version=", server.Requests [0].Value);
				// The first request has no cookie to send; the second carries sid=abc from the
				// first reply.
				Assert.Null (server.Cookies [0]);
				Assert.Equal ("sid=abc", server.Cookies [1]);
				ServerRequest.ClearCookie ();
			}
		}

		// A session cookie set without a domain attribute is kept for the server and sent back.
		[Fact]
		public void CookieWithoutDomainIsSentBack ()
		{
			Host.Reset ();
			ServerRequest.ClearCookie ();
			using (var server = new FakeServer ()) {
				GameConfig.ServerDomain = server.Url;
				server.Headers ["Set-Cookie"] = "sid=abc; path=/";
				server.On ("/api/a", "{\"error\":{\"error_code\":0,\"error_message\":\"\"}}");
				Run (ServerRequest.NewJsonRequest (GameConfig.ServerDomain + "/api/a"));
				Run (ServerRequest.NewJsonRequest (GameConfig.ServerDomain + "/api/a"));

				Assert.Equal ("sid=abc", server.Cookies [1]);
				ServerRequest.ClearCookie ();
			}
		}

		[Fact]
		public void SkippedFailureIsSentUpToTheMax ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				int fails = 0, timeouts = 0;
				// /api/missing has no route, so every attempt fails. The third argument is 3, and
				// the server sees three requests and three failure events with no timeout. The
				// request ends in Skip.
				ServerRequestJson req = ServerRequest.NewJsonRequest (server.Url + "/api/missing", ResponseType.Text, 3);
				req.FailRequestEvent += (r, reason) => fails++;
				req.TimeoutEvent += r => timeouts++;
				Run (req);

				Assert.Equal (3, server.Requests.Count);
				Assert.Equal (3, fails);
				Assert.Equal (0, timeouts);
				Assert.Equal (RequestStatus.Skip, req.requestStatus);
			}
		}

		[Theory]
		[InlineData (false)]
		[InlineData (true)]
		public void ErrorCodeGoesToErrorPathUnlessSuppressed (bool suppress)
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				Wire.LoadingPopup ();
				// Error code 303 with the link "unity:Maintenance" sends the game to the
				// Maintenance scene unless code 303 is suppressed. Suppressed, the reply goes to
				// the success handler and no scene is asked for.
				server.On ("/api/e", "{\"error\":{\"error_code\":303,\"error_message\":\"m\",\"link\":\"unity:Maintenance\"}}");
				bool handled = false;
				ServerRequestJson req = ServerRequest.NewJsonRequest (server.Url + "/api/e");
				req.SuccessRequestEvent += (r, json) => handled = true;
				if (suppress) req.SuppressError (303);
				Run (req);

				Assert.Equal (suppress, handled);
				Assert.Equal (suppress ? new string[0] : new [] { "Maintenance" }, Host.ScenesRequested);
			}
		}
	}
}
