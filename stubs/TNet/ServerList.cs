// Stands in for the TNet networking library (server list entries and lobby clients). The game's server
// is not rebuilt and no lobby server is contacted: there are no sockets.
using System.Net;
using UnityEngine;

namespace TNet
{
	public class ServerList
	{
		// A server as a lobby lists it.
		public class Entry
		{
			public string name;

			public IPEndPoint internalAddress;

			public IPEndPoint externalAddress;
		}
	}

	// A lobby client; its port is the lobby port a hosted server registers with.
	public abstract class TNLobbyClient : MonoBehaviour
	{
		public int remotePort = 5129;
	}

	public class TNTcpLobbyClient : TNLobbyClient { }
}
