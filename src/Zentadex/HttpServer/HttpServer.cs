/*
 * Runs an HttpListener on the given prefix and serves requests one after another on a dedicated
 * thread. The constructor starts the listener and the thread; if startup fails, the exception goes
 * to the log and to OnError subscribers. Each request first requires a connected device, otherwise
 * it gets 404 NO_DEVICE. Then GET goes to GetRequestHandler, POST goes to PostRequestHandler after
 * a token check for remote clients, OPTIONS answers CORS preflight, and any other method gets 405.
 * Stop ends the loop by clearing IsRunning and aborting the listener.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Zentadex.BusylightManager;
using Busylight_HTTP_Mac;

namespace Zentadex.HttpServer
{
	class HttpServer
	{
		private string uri;

		private static event Action<Exception> onError;

		/// <summary>
		/// A handler that is already subscribed is not added twice. Only subscribers registered
		/// before a server is constructed can see that server's startup error.
		/// </summary>
		public static event Action<Exception> OnError
		{
			add
			{
				if (onError == null || !onError.GetInvocationList().Contains(value))
				{
					onError += value;
				}
			}
			remove
			{
				onError -= value;
			}
		}

		private HttpListener listener = null;

		internal bool IsRunning { get; private set; } = false;

		internal HttpServer(string listeneruri)
		{
			uri = listeneruri;

			// create and start the listener
			try
			{
				listener = new HttpListener();
				listener.Prefixes.Add(uri);
				listener.Start();
				IsRunning = true;

				// Processing is handled in a separate thread to prevent the UI from locking
				Thread listenerThread = new Thread(new ThreadStart(listen));
				listenerThread.Start();

				Logger.WriteLine("Listening on " + listeneruri);
			}
			catch (Exception exc)
			{
				// handle general exceptions
				Logger.WriteLine("Exception in HTTP Server: " + exc);
				onError?.Invoke(exc);
			}
		}

		private async void listen()
		{
			Logger.WriteLine("Listener started.");
			while (IsRunning)
			{
				try
				{
					// Each context is processed before the next one is awaited, so requests are
					// handled strictly one at a time.
					HttpListenerContext context = await listener.GetContextAsync().ConfigureAwait(false);
					processcontext(context);
				}
				catch (Exception) when (IsRunning == false)
				{
					// Stop aborts the wait for the next request.
				}
			}
			listener.Close();
		}

		private void ListenerCallback(IAsyncResult result)
		{
			// Expects the listener itself to be passed as the async state of BeginGetContext.
			HttpListener listener = (HttpListener)result.AsyncState;
			HttpListenerContext context = listener.EndGetContext(result);
			processcontext(context);
		}

		private void processcontext(HttpListenerContext context)
		{
			try
			{
				Logger.WriteLine("Request received.");
				var responseString = "OK";
				HttpListenerRequest request = context.Request;
				if (BusylightManager.BusylightManager.BusylightConnected)
				{
					if (request.HttpMethod == "GET")
					{
						responseString = GetRequestHandler.Process(request.QueryString, request.RemoteEndPoint.Address, request.Headers);
						SendResponse(context, responseString);
					}
					else if (request.HttpMethod == "POST")
					{
						bool posthandled = true;
						// Remote POSTs need an http_token header equal to BLProperties.http_token,
						// otherwise they get 401. Loopback clients pass without one.
						if (!IPAddress.IsLoopback(request.RemoteEndPoint.Address)) // check IP address of the client
						{
							// check for the access token
							string headertoken = request.Headers.Get("http_token");
							if (headertoken == null)
							{
								Logger.WriteLine("http_token invalid.");
								responseString = "Access denied.";
								posthandled = false;
							}

							// compare the header
							if (headertoken != BLProperties.http_token)
							{
								Logger.WriteLine("http_token invalid.");
								responseString = "Access denied.";
								posthandled = false;
							}
						}
						if (posthandled == true)
						{
							// PostRequestHandler now owns the context and must send or close the
							// response itself.
							PostRequestHandler.Process(context);
						} else
						{
							context.Response.StatusCode = 401;
							SendResponse(context, responseString);
						}
					}
					else if (request.HttpMethod == "OPTIONS")
					{
						foreach(string headerKey in request.Headers.Keys)
						{
							Logger.WriteLine(headerKey + " " + request.Headers[headerKey]);
						}

						string origin = string.Empty;
						if (request.Headers.AllKeys.Contains("Origin") == true)
						{
							origin = request.Headers["Origin"];
						}

						// A preflight that has an Origin gets 204, echoing that origin and
						// allowing the http_token header for 86400 seconds. Without an Origin, the
						// response is closed empty.
						if (String.IsNullOrEmpty(origin) == false)
						{
							context.Response.StatusCode = 204;

							context.Response.AddHeader("Access-Control-Allow-Origin", origin);
							context.Response.AddHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS");

							context.Response.AddHeader("Access-Control-Allow-Private-Network", "true");

							context.Response.AddHeader("Access-Control-Max-Age", "86400");

							context.Response.AddHeader("Access-Control-Allow-Headers", "http_token");

							SendResponse(context, "{}");
						}
						else
						{
							context.Response.Close();
						}
					}
					else
					{
						context.Response.StatusCode = 405;
						context.Response.Close();
					}
				} else
				{
					responseString = "{\"message\" : \"NO_DEVICE\"}";
					context.Response.StatusCode = 404;
					Logger.WriteLine("No Busylight Device connected!! Sending 404 NO_DEVICE");
					SendResponse(context, responseString);
				}
			}
			catch (Exception exc)
			{
				// handle exceptions
				Logger.WriteLine("Exception: " + exc);
				// Any failure while handling becomes a bare 500, and the exception is only logged.
				context.Response.StatusCode = 500;
				context.Response.Close();
			}
		}

		internal static void SendResponse(HttpListenerContext context, string responsestring)
		{
			// convert response string to bytes...

			byte[] buffer = System.Text.Encoding.UTF8.GetBytes(responsestring);

			// ...and send it
			context.Response.AddHeader("Access-Control-Allow-Origin", "*");
			context.Response.AddHeader("Content-Type", "application/json");

			// The length is set before writing, and closing the output stream completes the
			// response.
			context.Response.ContentLength64 = buffer.Length;
			context.Response.OutputStream.Write(buffer, 0, buffer.Length);
			context.Response.OutputStream.Close();
		}

		public void Stop()
		{
			IsRunning = false;
			// IsRunning must be cleared before Abort; see the catch filter in listen.
			listener.Abort();
		}
	}
}
