using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using Zentadex.HttpServer;
using static Busylight_HTTP_Mac.Tests.TestProgram;

namespace Busylight_HTTP_Mac.Tests
{
	/// <summary>
	/// Each test runs against one shared server whose settings and environment some tests change;
	/// those tests restore them in finally blocks so later tests see a "Test light" and default
	/// settings.
	/// </summary>
	public class HttpTests
	{
		const string Ok = "{ \"response\": \"OK\"}";
		const string Red = "{\"RedRgbValue\":100,\"GreenRgbValue\":0,\"BlueRgbValue\":0}";

		[Fact]
		public void GetCommandDrivesTheLightAndRecordsThePresence()
		{
			// Printed captures what the stubbed light writes. A GET answers with a "message" JSON,
			// while a POST answers with a "response" JSON (see Ok).
			string[] lines = Printed(() => Assert.Equal("{\"message\" : \"OK\"}", Get("action=colorwithflash&red=10&green=20&blue=30&flashred=40&flashgreen=50&flashblue=60")));
			Assert.Contains("Busylight: ColorWithFlash 10 20 30 40 50 60", lines);

			string presence = Get("action=currentpresence");
			Assert.Contains("\"sender\":\"HTTP\",\"eventtype\":\"Presence\",\"eventname\":\"Flash\"", presence);
			Assert.Contains("colorwithflash", presence);
		}

		[Fact]
		public void GetQueriesAnswerJsonAndUnknownActionsAreSaid()
		{
			Assert.Contains("\"ProductID\":\"Test light\"", Get("action=busylightdevices"));
			Assert.Contains("\"runningcommand\"", Get("action=prioritylist"));
			// GET spells the unknown reply UNKNOWN_ACTION and POST spells it ACTION_UNKNOWN; each
			// test pins its own spelling.
			Assert.Equal("{\"message\" : \"UNKNOWN_ACTION\"}", Get("action=dance"));
		}

		[Fact]
		public void PostCommandDrivesTheLight()
		{
			string[] lines = Printed(() => Assert.Equal(Ok, Body(Post("Pulse", "{\"color\":{\"RedRgbValue\":1,\"GreenRgbValue\":2,\"BlueRgbValue\":3}}"))));
			Assert.Contains("Busylight: Pulse 1 2 3", lines);
		}

		[Fact]
		public void PostQueriesAnswerJson()
		{
			// The sender header is stored with the presence, so currentpresence reports "Presence
			// tester" instead of "HTTP".
			Post("off", "", sender: "Presence tester");
			Assert.Contains("\"sender\":\"Presence tester\",\"eventtype\":\"Presence\",\"eventname\":\"Test off\"", Body(Post("currentpresence", "")));
			Assert.Contains("\"ProductID\":\"Test light\"", Body(Post("busylightdevices", "")));
			Assert.Contains("\"version\":\"1.0 (1)\"", Body(Post("about", "")));
		}

		[Fact]
		public void PostAnswersUnknownActionsAndParametersThatDoNotParse()
		{
			Assert.Equal("{ \"response\": \"ACTION_UNKNOWN\"}", Body(Post("dance", Red)));
			// A body that is not JSON gives EXCEPTION_OCURRED, spelt as the server writes it.
			Assert.Equal("{ \"response\": \"EXCEPTION_OCURRED\"}", Body(Post("light", "red, please")));
		}

		[Fact]
		public void GetFromAnotherMachineNeedsTheToken()
		{
			// This address is not loopback, so the handler demands the token from either the
			// accesstoken query value or the http_token header.
			IPAddress remote = IPAddress.Parse("192.0.2.10");
			NameValueCollection noHeaders = new NameValueCollection();
			Assert.StartsWith("Access denied", GetRequestHandler.Process(new NameValueCollection { { "action", "about" } }, remote, noHeaders));
			Assert.StartsWith("Access denied", GetRequestHandler.Process(new NameValueCollection { { "action", "about" }, { "accesstoken", "Wrong" } }, remote, noHeaders));
			Assert.StartsWith("Access denied", GetRequestHandler.Process(new NameValueCollection { { "action", "about" } }, remote, new NameValueCollection { { "http_token", "Wrong" } }));
			Assert.Contains("1.0 (1)", GetRequestHandler.Process(new NameValueCollection { { "action", "about" }, { "accesstoken", "TestToken" } }, remote, noHeaders));
			Assert.Contains("1.0 (1)", GetRequestHandler.Process(new NameValueCollection { { "action", "about" } }, remote, new NameValueCollection { { "http_token", "TestToken" } }));
		}

		[Fact]
		public void PostFromAnotherMachineNeedsTheTokenHeader()
		{
			// The request must reach the server from a non-loopback IPv4 address. First throws if
			// the machine has no such interface up.
			IPAddress address = NetworkInterface.GetAllNetworkInterfaces()
				.Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
				.SelectMany(n => n.GetIPProperties().UnicastAddresses).Select(a => a.Address)
				.First(a => a.AddressFamily == AddressFamily.InterNetwork);
			HttpClient fromOutside = new HttpClient { BaseAddress = new Uri("http://" + address + ":" + Port + "/"), Timeout = TimeSpan.FromSeconds(10) };

			HttpResponseMessage denied = Post("light", Red, client: fromOutside);
			Assert.Equal(HttpStatusCode.Unauthorized, denied.StatusCode);
			Assert.Equal("Access denied.", Body(denied));

			// Only the header carries the token for POST; a wrong or missing one gives 401 with a
			// plain-text body.
			fromOutside.DefaultRequestHeaders.Add("http_token", "TestToken");
			Assert.Equal(Ok, Body(Post("light", Red, client: fromOutside)));
		}

		[Fact]
		public void OptionsWithAnOriginAnswersTheCorsHeadersAndOtherRequestsAreAnswered()
		{
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Options, "");
			request.Headers.Add("Origin", "http://example.test");
			HttpResponseMessage response = Client.SendAsync(request).Result;
			Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);
			Assert.Equal("POST, GET, OPTIONS", response.Headers.GetValues("Access-Control-Allow-Methods").Single());
			Assert.Equal("http_token", response.Headers.GetValues("Access-Control-Allow-Headers").Single());

			// Without an Origin header, OPTIONS gets 200 instead of the 204 preflight answer, and
			// other methods get 405.
			Assert.Equal(HttpStatusCode.OK, Client.SendAsync(new HttpRequestMessage(HttpMethod.Options, "")).Result.StatusCode);
			Assert.Equal(HttpStatusCode.MethodNotAllowed, Client.SendAsync(new HttpRequestMessage(HttpMethod.Head, "")).Result.StatusCode);
		}

		[Fact]
		public void WithoutALightRequestsAnswerNoDevice()
		{
			// With no device listed, every request answers 404 NO_DEVICE. The finally block puts
			// the light back for other tests.
			Environment.SetEnvironmentVariable("BUSYLIGHT_DEVICES", null);
			try
			{
				HttpResponseMessage response = Client.GetAsync("?action=about").Result;
				Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
				Assert.Equal("{\"message\" : \"NO_DEVICE\"}", Body(response));
			}
			finally
			{
				Environment.SetEnvironmentVariable("BUSYLIGHT_DEVICES", "Test light");
			}
		}

		[Fact]
		public void ReconnectedLightGetsTheLastPostedCommandAgain()
		{
			// Only this command is replayed on restart: the unknown POST action and the GET
			// command do not replace the remembered one.
			Post("light", "{\"RedRgbValue\":7,\"GreenRgbValue\":8,\"BlueRgbValue\":9}");
			Post("dance", Red);
			Get("action=light&green=100");
			string[] lines = Printed(() => BusylightDriver.busylight.Start());
			Assert.Contains("Busylight: Light 7 8 9", lines);
		}

		[Fact]
		public void BrightnessAndCustomColourChangeTheColour()
		{
			// NORMAL brightness halves each channel. The custom Off colour 20,40,60 becomes
			// 10,20,30, and red 100 becomes 50.
			WriteSettings(Home, Port, "<key>BRIGHTNESS_LEVEL</key><string>NORMAL</string>\n" +
				"<key>CustomColors</key><dict><key>Off</key><dict><key>red</key><integer>20</integer><key>green</key><integer>40</integer><key>blue</key><integer>60</integer></dict></dict>\n");
			try
			{
				Assert.Contains("Busylight: Light 10 20 30", Printed(() => Get("action=off")));
				Assert.Contains("Busylight: Light 50 0 0", Printed(() => Get("action=light&red=100")));
			}
			finally
			{
				WriteSettings(Home, Port);
			}
		}

		[Fact]
		public void RequestThatFailsAnswersServerError()
		{
			// This CustomColors entry makes the light request fail, and the failure must come back
			// as 500.
			WriteSettings(Home, Port, "<key>CustomColors</key><dict><key>ParseColor</key><dict><key>red</key><integer>20</integer></dict></dict>\n");
			try
			{
				Assert.Equal(HttpStatusCode.InternalServerError, Client.GetAsync("?action=light&red=100").Result.StatusCode);
			}
			finally
			{
				WriteSettings(Home, Port);
			}
		}

		[Fact]
		public void StoppedServerEndsItsListenerAndTheProgramGoesOn()
		{
			int port = FreePort();
			HttpServer server = new HttpServer("http://localhost:" + port + "/");
			// The pauses give the listener time to start and then to close. After Stop the port
			// refuses connections.
			Thread.Sleep(500);
			server.Stop();
			Thread.Sleep(500);
			Assert.ThrowsAny<HttpRequestException>(() => new HttpClient().GetAsync("http://localhost:" + port + "/").GetAwaiter().GetResult());
		}

		[Fact]
		public void RingtoneAndVolumeOverrideTheRequest()
		{
			// The settings win over the query. The FUNKY ringtone prints as sound 3, and LEVEL_25
			// replaces volume 100 with 25.
			WriteSettings(Home, Port, "<key>RINGTONE</key><string>FUNKY</string>\n<key>VOLUME</key><string>LEVEL_25</string>\n");
			try
			{
				Assert.Contains("Busylight: Alert 100 0 0 3 25", Printed(() => Get("action=alert&red=100&sound=1&volume=100")));
			}
			finally
			{
				WriteSettings(Home, Port);
			}
		}

		[Fact]
		public void AlertSpecificTimeTakesASoundAndTurnsSecondsIntoSteps()
		{
			string[] lines = Printed(() => Assert.Equal(Ok, Body(Post("alertspecifictime", "{\"color\":" + Red + ",\"clip\":{\"soundnumber\":3},\"volume\":50,\"repeatsteps\":8}"))));
			// The last value, 10, is derived from repeatsteps 8 and is not copied from it.
			Assert.Contains("Busylight: AlertSpecificTime 100 0 0 3 50 10", lines);
		}

		[Fact]
		public void Alert2DrivesTheLightAndRecordsThePresence()
		{
			// Here clip is a bare number, not an object with soundnumber as in alertspecifictime.
			string[] lines = Printed(() => Assert.Equal(Ok, Body(Post("alert2", "{\"color\":" + Red + ",\"clip\":2,\"volume\":60,\"repeatsteps\":5}"))));
			Assert.Contains("Busylight: Alert 100 0 0 2 60", lines);
			Assert.Contains("\"eventname\":\"Test alert2\"", Body(Post("currentpresence", "")));
		}
	}
}
