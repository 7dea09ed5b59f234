// Stands in for the TNet networking library (networked objects and remote calls). The game's server is
// not rebuilt: this process's one player hosts every channel, and there are no other players to reach.
using System.Reflection;
using UnityEngine;

namespace TNet
{
	// Whom a remote call goes to. *Saved calls would also reach later joiners; there are none here.
	public enum Target { Host, Others, OthersSaved, All, AllSaved }

	// A networked object. TNManager.Instantiate sets its channel and owner; a scene object (no owner set)
	// belongs to the host and is in the channel this player is in.
	public class TNObject : MonoBehaviour
	{
		int mChannelID;

		int mOwnerID;

		public int channelID { get { return mChannelID != 0 ? mChannelID : TNManager.channelID; } }

		public int ownerID { get { return mOwnerID != 0 ? mOwnerID : TNManager.playerID; } }

		// The owning player (only this process's player exists, so others are null).
		public Player owner { get { return ownerID == TNManager.playerID ? TNManager.player : null; } }

		public bool isMine { get { return ownerID == TNManager.playerID; } }

		internal void SetOwner (int channelID, int ownerID)
		{
			mChannelID = channelID;
			mOwnerID = ownerID;
		}

		// Host, All and AllSaved include this player, the host; Others and OthersSaved reach nobody.
		public void Send (string rfcName, Target target, params object[] args)
		{
			bool toSelf = target == Target.Host || target == Target.All || target == Target.AllSaved;
			if (toSelf && TNManager.isHosting) Run(rfcName, args);
		}

		public void Send (string rfcName, Player target, params object[] args)
		{
			if (target != null) Send(rfcName, target.id, args);
		}

		public void Send (string rfcName, int playerID, params object[] args)
		{
			if (playerID == TNManager.playerID) Run(rfcName, args);
		}

		// Runs the [RFC] method of that name and argument count on every component of this object.
		void Run (string rfcName, object[] args)
		{
			if (this == null) return;
			if (args == null) args = new object[0];
			bool found = false;

			foreach (MonoBehaviour c in GetComponents<MonoBehaviour>())
			{
				MethodInfo m = FindRFC(c.GetType(), rfcName, args.Length);
				if (m == null) continue;
				found = true;
				m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			if (!found) Debug.Log("[TNet] No [RFC] " + rfcName + " with " + args.Length + " arguments on " + name);
		}

		static MethodInfo FindRFC (System.Type type, string rfcName, int argCount)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

			for (; type != null; type = type.BaseType)
			{
				foreach (MethodInfo m in type.GetMethods(flags))
				{
					if (m.Name == rfcName && m.GetParameters().Length == argCount && m.IsDefined(typeof(RFC), true)) return m;
				}
			}
			return null;
		}
	}
}
