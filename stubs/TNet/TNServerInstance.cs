// Stands in for the TNet networking library (the server hosted in this process). The game's server is
// not rebuilt: there are no sockets; a started server is a record that TNManager.Connect can reach.
namespace TNet
{
	public static class TNServerInstance
	{
		public enum Type { Tcp, Udp }

		public static string serverName = "Game Server";

		public static bool isActive { get; private set; }

		// The TCP port that Connect(external, internal) must name; 0 while stopped.
		internal static int tcpPort;

		// Starts the local server: false (and nothing changes) when one already runs.
		public static bool Start (int tcpPort, int udpPort, int lobbyPort, string fileName, Type type)
		{
			if (isActive) return false;
			TNServerInstance.tcpPort = tcpPort;
			isActive = true;
			return true;
		}

		// Stops the server; a player connected to it is disconnected (TNManager.onDisconnect).
		public static void Stop ()
		{
			isActive = false;
			tcpPort = 0;
			TNManager.Disconnect();
		}
	}
}
