using UnityEngine;
using TNet;
using Assets.Game.Scripts.TNetGame.Enumeration;

namespace Assets.Game.Scripts.TNetGame.Room
{
    /// <summary>
    /// The room: creates this player's room entry on joining, gives out slots on the host and
    /// starts the match on the host once every room player is ready.
    /// </summary>
    [AddComponentMenu("Game/TNetGame/Room/TNetRoomManager")]
    public class TNetRoomManager : MonoBehaviour
    {
        /// <summary>
        /// Kept for the match, which reads it when its scene loads.
        /// </summary>
        public static TNetGameMode GameMode;

        public static List<TNetRoomPlayer> RoomPlayers = new List<TNetRoomPlayer>();

        protected static TNetRoomManager Instance;

        /// <summary>
        /// Slots 1 to MAX_PLAYER_LIMIT in use on the host; index 0 stands for no slot.
        /// </summary>
        private bool[] _usedSlots = new bool[TNetLobbyManager.MAX_PLAYER_LIMIT + 1];

        private bool _isStarting;

        protected void Awake()
        {
            Instance = this;
            TNManager.onJoinChannel += OnJoinChannel;
            ELROREL.Core.Global.GetUIManager.SwitchScene().Play(1);
        }

        protected void OnDestroy()
        {
            TNManager.onJoinChannel -= OnJoinChannel;
        }

        protected void OnJoinChannel(int channelID, bool success, string message)
        {
            Debuger.Log("[TNetRoomManager]:OnJoinChannel: channelID=" + channelID + " success=" + success + message);
            if (success)
            {
                TNManager.Instantiate(channelID, "RCC_CreateTNetRoomPlayer", "TNetGame/TNetRoomPlayer", false);
            }
        }

        [RCC]
        public static GameObject RCC_CreateTNetRoomPlayer(GameObject prefab)
        {
            return Instantiate(prefab);
        }

        //-----------------------------------
        // Public Members
        //-----------------------------------

        /// <summary>
        /// On the host a new room player takes the lowest free slot; it stays 0 when the room is
        /// full.
        /// </summary>
        public static void AddRoomPlayer(TNetRoomPlayer player)
        {
            RoomPlayers.Add(player);
            player.room = Instance;
            if (TNManager.isHosting)
            {
                for (byte s = 1; s <= TNetLobbyManager.MAX_PLAYER_LIMIT; s++)
                {
                    if (!Instance._usedSlots[s])
                    {
                        Instance._usedSlots[s] = true;
                        player.slot = s;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps player.room, since the leaving player frees its slot through it afterwards.
        /// </summary>
        public static void RemoveRoomPlayer(TNetRoomPlayer player)
        {
            RoomPlayers.Remove(player);
        }

        public void RoomPlayerLeft(byte slot)
        {
            _usedSlots[slot] = false;
        }

        /// <summary>
        /// When every room player is ready, the host takes the whole channel to the match.
        /// </summary>
        public void RoomPlayerDataUpdate(TNetRoomPlayer player)
        {
            Debuger.Log("[TNetRoomManager]:RoomPlayerDataUpdate: slot=" + player.slot + " team=" + player.teamColor + " car=" + player.selectCarID + " ready=" + player.isReadyToStart);
            if (!TNManager.isHosting || _isStarting)
            {
                return;
            }
            for (int i = 0; i < RoomPlayers.Count; i++)
            {
                if (!RoomPlayers[i].isReadyToStart)
                {
                    return;
                }
            }
            _isStarting = true;
            ELROREL.Core.Global.GetUIManager.SwitchScene().Play(0, delegate () {
                TNManager.LoadLevel("tnet-game");
            });
        }
    }
}
