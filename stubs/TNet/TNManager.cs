// Stands in for the TNet networking library (the client side). The game's server is not rebuilt: one
// process, one player (id 1) who hosts; connecting reaches the server started by TNServerInstance in this
// process, without sockets.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TNet
{
	public static class TNManager
	{
		public static Action<bool, string> onConnect;
		public static Action onDisconnect;
		// Server errors: a server in this process with one player sends none.
		public static Action<string> onError;
		public static Action<int, bool, string> onJoinChannel;
		public static Action<int> onLeaveChannel;
		// Another player joined our channel: nobody else exists here, so it is never raised.
		public static Action<int, Player> onPlayerJoin;

		static readonly Player mPlayer = new Player(1, "Guest");
		static bool mConnected;
		static int mChannelID, mJoiningID;
		static string mJoiningLevel;
		static readonly Dictionary<string, MethodInfo> mRCCs = new Dictionary<string, MethodInfo>();

		public static Player player { get { return mPlayer; } }

		public static int playerID { get { return mPlayer.id; } }

		public static string playerName { get { return mPlayer.name; } set { mPlayer.name = value; } }

		// The only player hosts every channel, and offline it acts as the host too.
		public static bool isHosting { get { return true; } }

		public static bool isJoiningChannel { get; private set; }

		public static bool canUseUDP { get { return false; } }

		public static bool noDelay { get; set; }

		// The channel this player is in; 0 for none.
		internal static int channelID { get { return mChannelID; } }

		// Connects to the server started in this process.
		public static void Connect ()
		{
			if (TNServerInstance.isActive) Connected();
			else Failed("Unable to connect: no server is running");
		}

		// Connects through the external address, or failing that the internal one: it must name this machine
		// and the TCP port of the server started in this process.
		public static void Connect (IPEndPoint externalIP, IPEndPoint internalIP)
		{
			if (Reaches(externalIP) || Reaches(internalIP)) Connected();
			else Failed("Unable to connect to " + (externalIP != null ? externalIP : internalIP));
		}

		// Leaves the server and any channel (onDisconnect when connected) and drops a join underway.
		public static void Disconnect ()
		{
			bool wasConnected = mConnected;
			mConnected = false;
			mChannelID = 0;
			isJoiningChannel = false;
			noDelay = false;
			SceneManager.sceneLoaded -= OnSceneLoaded;
			if (wasConnected && onDisconnect != null) onDisconnect();
		}

		// Leaves the current channel (onLeaveChannel), loads the level (at the end of the frame) and, after that
		// scene's objects are built, raises onJoinChannel. Fails through onJoinChannel when not connected.
		public static void JoinChannel (int channelID, string levelName, bool persistent, int playerLimit)
		{
			if (!mConnected)
			{
				if (onJoinChannel != null) onJoinChannel(channelID, false, "Not connected");
				return;
			}
			isJoiningChannel = true;
			mJoiningID = channelID;
			mJoiningLevel = levelName;
			SceneManager.sceneLoaded -= OnSceneLoaded;

			if (mChannelID != 0)
			{
				int left = mChannelID;
				mChannelID = 0;
				if (onLeaveChannel != null) onLeaveChannel(left);
			}
			if (string.IsNullOrEmpty(levelName))
			{
				Joined();
				return;
			}
			// Added after the host's own handler, so it runs once the scene's objects exist.
			SceneManager.sceneLoaded += OnSceneLoaded;
			SceneManager.LoadScene(levelName);
		}

		// Loads a level for the current channel.
		public static void LoadLevel (string levelName)
		{
			SceneManager.LoadScene(levelName);
		}

		// Calls the static [RCC] method rccName with (the prefab at path, objs...) and makes the object it
		// returns a TNObject owned by this player in that channel.
		public static void Instantiate (int channelID, string rccName, string path, bool persistent, params object[] objs)
		{
			GameObject prefab = Resources.Load<GameObject>(path);
			MethodInfo rcc = FindRCC(rccName);

			if (prefab == null || rcc == null)
			{
				Debug.Log("[TNet] Instantiate: " + (prefab == null ? "no prefab at " + path : "no [RCC] " + rccName));
				return;
			}
			if (objs == null) objs = new object[0];
			object[] args = new object[objs.Length + 1];
			args[0] = prefab;
			objs.CopyTo(args, 1);

			GameObject go = rcc.Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null) as GameObject;
			if (go == null) return;
			TNObject tno = go.GetComponent<TNObject>();
			if (tno == null) tno = go.AddComponent<TNObject>();
			tno.SetOwner(channelID, playerID);
		}

		static void Connected ()
		{
			mConnected = true;
			if (onConnect != null) onConnect(true, null);
		}

		static void Failed (string reason)
		{
			if (onConnect != null) onConnect(false, reason);
		}

		static void OnSceneLoaded (Scene scene, LoadSceneMode mode)
		{
			if (scene.name != mJoiningLevel) return;
			SceneManager.sceneLoaded -= OnSceneLoaded;
			Joined();
		}

		static void Joined ()
		{
			isJoiningChannel = false;
			mChannelID = mJoiningID;
			if (onJoinChannel != null) onJoinChannel(mChannelID, true, null);
		}

		static bool Reaches (IPEndPoint ep)
		{
			return ep != null && TNServerInstance.isActive && ep.Port == TNServerInstance.tcpPort && IsThisMachine(ep.Address);
		}

		static bool IsThisMachine (IPAddress address)
		{
			if (address.IsIPv4MappedToIPv6) address = address.MapToIPv4();
			if (IPAddress.IsLoopback(address)) return true;
			try
			{
				foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
				{
					foreach (UnicastIPAddressInformation info in ni.GetIPProperties().UnicastAddresses)
					{
						if (info.Address.Equals(address)) return true;
					}
				}
			}
			catch (NetworkInformationException) { }
			return false;
		}

		// The static [RCC] method of that name in the loaded assemblies that can see TNet.
		static MethodInfo FindRCC (string rccName)
		{
			MethodInfo found;
			if (mRCCs.TryGetValue(rccName, out found)) return found;
			Assembly tnet = typeof(RCC).Assembly;
			const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a != tnet && !Array.Exists(a.GetReferencedAssemblies(), n => n.Name == tnet.GetName().Name)) continue;
				System.Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }

				foreach (System.Type t in types)
				{
					foreach (MethodInfo m in t.GetMethods(flags))
					{
						if (m.Name == rccName && m.IsDefined(typeof(RCC), false)) return mRCCs[rccName] = m;
					}
				}
			}
			return null;
		}
	}
}
