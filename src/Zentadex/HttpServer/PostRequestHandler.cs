/*
 * Passes an authorised POST context unchanged to BusylightManager.ExternalMessageReceived, which
 * then owns the response.
 */
using System.Net;
using System.Net.Sockets;
using Busylight_HTTP_Mac;
using Zentadex.BusylightManager;

namespace Zentadex.HttpServer
{
	internal class PostRequestHandler
	{// Process http post request
		internal static void Process(HttpListenerContext context)
		{
			BusylightManager.BusylightManager.ExternalMessageReceived(context);
		}
	}
}
