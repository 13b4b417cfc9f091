using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using AppKit;
using Foundation;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Busylight_HTTP_Mac.Tests
{
	/// <summary>
	/// The program as it joins itself, started once for all tests: a home folder of its own with a
	/// settings file on a free port, one light attached, MainMenu loaded as NSApplication.Main
	/// loads it, and standard output kept to read the light's lines.
	/// </summary>
	static class TestProgram
	{
		internal static readonly string Home = Directory.CreateTempSubdirectory("busylight").FullName;
		internal static readonly int Port = FreePort();
		internal static readonly HttpClient Client = new HttpClient { BaseAddress = new Uri("http://localhost:" + Port + "/"), Timeout = TimeSpan.FromSeconds(10) };
		internal static readonly AppController Controller;
		static readonly StringWriter output = new StringWriter();
		static readonly TextWriter syncOutput = TextWriter.Synchronized(output);

		static TestProgram()
		{
			Environment.SetEnvironmentVariable("HOME", Home);
			Environment.SetEnvironmentVariable("BUSYLIGHT_DEVICES", "Test light");
			WriteSettings(Home, Port);
			Console.SetOut(syncOutput);
			Controller = Nib.Load("MainMenu", NSApplication.SharedApplication).OfType<AppController>().Single();
		}

		internal static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>Writes the settings file: the address, the token and any further keys.</summary>
		internal static void WriteSettings(string home, int port, string moreKeys = "")
		{
			string folder = Path.Combine(home, "Library", "Preferences");
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "com.zentadex.busylight.http.settings.plist"),
				"<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<plist version=\"1.0\">\n<dict>\n" +
				"<key>http_token</key><string>TestToken</string>\n" +
				"<key>http_uri</key><string>http://+:" + port + "/</string>\n" + moreKeys + "</dict>\n</plist>\n");
		}

		/// <summary>Runs the action and gives the lines printed meanwhile.</summary>
		internal static string[] Printed(Action action)
		{
			int start;
			lock (syncOutput) start = output.GetStringBuilder().Length;
			action();
			lock (syncOutput) return output.ToString().Substring(start).Split('\n', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
		}

		internal static string Get(string query)
		{
			return Client.GetStringAsync("?" + query).Result;
		}

		/// <summary>POSTs a JSON command whose parameter is the given JSON.</summary>
		internal static HttpResponseMessage Post(string action, string parameter, string sender = "Tester", HttpClient client = null)
		{
			string command = JsonConvert.SerializeObject(new { action, sender, eventtype = "Presence", eventname = "Test " + action, parameter });
			return (client ?? Client).PostAsync("", new StringContent(command)).Result;
		}

		internal static string Body(HttpResponseMessage response)
		{
			return response.Content.ReadAsStringAsync().Result;
		}
	}
}
