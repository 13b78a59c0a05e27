// Tests of Elnovik.Update (005) against a small HTTP server on 127.0.0.1 started by each test.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using Elnovik.Update;
using Xunit;

namespace Tests
{
	public class WebVersionCheckTests
	{
		/// <summary>
		/// Binding to port 0 makes the operating system choose a free loopback port; the listener
		/// is stopped at once so that Run can bind that port again.
		/// </summary>
		static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		// Serves body once and runs a check against it; returns what the events reported. With
		// drop, the connection closes before the body is whole.
		static string Run(string body, string installed, bool serve = true, bool drop = false)
		{
			int port = FreePort();
			string url = "http://127.0.0.1:" + port + "/ver.xml";
			HttpListener listener = null;
			if (drop)
			{
				// Raw TCP is used because HttpListener always sends a complete response: this
				// reply declares a chunk of body.Length hex bytes, sends the body, then closes
				// without the chunk's closing CRLF or the final zero-size chunk, so the reader
				// sees the stream cut short.
				TcpListener server = new TcpListener(IPAddress.Loopback, port);
				server.Start();
				server.BeginAcceptSocket(delegate(IAsyncResult ar)
				{
					Socket s = server.EndAcceptSocket(ar);
					s.Receive(new byte[4096]);
					s.Send(Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nTransfer-Encoding: chunked\r\n\r\n" + body.Length.ToString("x") + "\r\n" + body));
					s.Close();
					server.Stop();
				}, null);
			}
			else if (serve)
			{
				listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.Start();
				listener.BeginGetContext(delegate(IAsyncResult ar)
				{
					HttpListenerContext ctx = listener.EndGetContext(ar);
					byte[] data = Encoding.UTF8.GetBytes(body);
					// The length is the UTF-8 byte count rather than the character count, so
					// bodies with multi-byte characters (such as the emoji test) are announced
					// correctly.
					ctx.Response.ContentLength64 = data.Length;
					ctx.Response.OutputStream.Write(data, 0, data.Length);
					ctx.Response.OutputStream.Close();
				}, null);
			}
			StringBuilder events = new StringBuilder();
			ManualResetEvent done = new ManualResetEvent(false);
			WebVersionCheck check = new WebVersionCheck();
			// Only the available, unavailable and exception handlers set done; the xmldoc handler
			// does not, so the expected strings show that xmldoc is reported before available.
			check.OnUpdateAvailable += delegate(string v, string u, string a, string c) { events.Append("available " + v + "|" + u + "|" + a + "|" + c + ";"); done.Set(); };
			check.OnUpdateAvailableXmlDoc += delegate(XmlDocument doc) { events.Append("xmldoc " + doc.DocumentElement.Name + ";"); };
			check.OnUpdateUnavailable += delegate { events.Append("unavailable;"); done.Set(); };
			check.OnExceptionOccurred += delegate(Exception e) { events.Append("exception;"); done.Set(); };
			check.Check(url, installed);
			// The wait is limited to 20 seconds, so a check that raises none of the final events
			// fails the test instead of hanging it.
			Assert.True(done.WaitOne(20000), "no event came");
			// The pause lets any later events land in the builder, so an extra event after the
			// first final one would show up in the result.
			Thread.Sleep(200);
			if (listener != null)
				listener.Close();
			return events.ToString();
		}

		[Fact]
		public void NewerVersionRaisesUpdateAvailableWithAllFourValues()
		{
			string events = Run("<webvercheck version=\"2.1\" downloadURL=\"http://127.0.0.1/app.zip\" abstract=\"Fixes\">Notes</webvercheck>", "2.0");
			Assert.Equal("xmldoc webvercheck;available 2.1|http://127.0.0.1/app.zip|Fixes|Notes;", events);
		}

		[Fact]
		public void AFourByteCharacterSplitAcrossReadsDecodes()
		{
			// The emoji's first three bytes end the first 1024-byte read; the second read then
			// decodes to 1025 chars.
			string head = "<webvercheck version=\"2.1\" downloadURL=\"u\" abstract=\"a\">";
			// The padding brings the ASCII prefix to exactly 1021 bytes, so 1021 + 3 = 1024 puts
			// three of the emoji's four bytes in the first read.
			string body = head + new string('x', 1021 - head.Length) + "\U0001F600" + new string('y', 1100) + "</webvercheck>";
			Assert.StartsWith("xmldoc webvercheck;available 2.1|u|a|xx", Run(body, "2.0"));
		}

		[Fact]
		public void SameVersionBadXmlAndRefusedConnection()
		{
			Assert.Equal("unavailable;", Run("<webvercheck version=\"2.0\"/>", "2.0"));
			// In order, these are truncated XML, a wrong root element, no server listening (serve
			// false) and a dropped chunked response.
			Assert.Equal("exception;", Run("<webvercheck version=", "2.0"));
			Assert.Equal("exception;", Run("<other/>", "2.0"));
			Assert.Equal("exception;", Run("", "2.0", false));
			Assert.Equal("exception;", Run("<webvercheck version=\"2.1\"/>", "2.0", true, true));
		}

		[Fact]
		public void EmptyArgumentsThrowAtOnce()
		{
			// Assert.Throws needs exactly Exception, not a subclass, raised synchronously by Check
			// rather than through OnExceptionOccurred.
			Assert.Throws<Exception>(() => new WebVersionCheck().Check("", "1.0"));
			Assert.Throws<Exception>(() => new WebVersionCheck().Check("http://127.0.0.1/", ""));
		}

		[Fact]
		public void VersionPartsCountOnlyWhenBothStringsHaveThem()
		{
			// Each row holds the installed version, the served version and the expected result;
			// the row "1.2" against "1.2.5" gives False, so the extra part is ignored, and "1.9"
			// against "2" gives True because only the first parts are compared.
			string[,] cases = {
				{ "1.2.9", "1.3", "True" }, { "1.2", "1.2.5", "False" }, { "1.9", "2", "True" },
				{ "1.2.3.4", "1.2.3.5", "True" }, { "1.2.3", "1.2.3.9", "False" }, { "2.0", "1.9", "False" } };
			for (int i = 0; i < cases.GetLength(0); i++)
			{
				bool available = false;
				WebVersionCheck check = new WebVersionCheck();
				check.OnUpdateAvailable += delegate { available = true; };
				// XmlCheck takes the XML directly, with no HTTP, and available is read right after
				// it, so the event must be raised before XmlCheck returns.
				check.XmlCheck("<webvercheck version=\"" + cases[i, 1] + "\"/>", cases[i, 0]);
				Assert.True(available.ToString() == cases[i, 2], cases[i, 0] + " against " + cases[i, 1]);
			}
		}
	}
}
