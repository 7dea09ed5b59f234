/*
 * Drives the lobby: it copies the saved nickname into the network player and server names and
 * opens the lobby UI. It then either starts a local server and connects to it, or connects to a
 * listed server. Once a connection succeeds it plays a scene transition and joins room channel 1,
 * capped at four players. Errors and connection failures go to the onAlert listener when one is
 * set.
 */
using System;
using UnityEngine;
using TNet;
using Assets.Game.Scripts.Data;
using ELROREL.Core;
using Assets.Game.Scripts.UI.TNetGame;

namespace Assets.Game.Scripts.TNetGame
{
    [AddComponentMenu("Game/TNetGame/TNetLobbyManager")]
    public class TNetLobbyManager : MonoBehaviour
    {
        public const int MAX_PLAYER_LIMIT = 4;

        public const int ROOM_CHANNEL_ID = 1;

        public int serverTcpPort = 7777;

        public Action<string> onAlert;

        public Action onDestroy;

        protected void Awake()
        {
            TNManager.onError += OnError;
            TNManager.onConnect += OnConnect;
            SyncTNetPlayerNameAndServerName();
            ELROREL.Core.Global.GetUIManager.SwitchScene().Play(1, null);
            ELROREL.Core.Global.GetUIManager.OpenUI<UITNetLobby>("TNetGame/UITNetLobby").Reset(this);
        }
        
        /// <summary>
        /// Unsubscribes from the static TNManager events so a destroyed lobby is no longer called,
        /// then tells listeners through onDestroy.
        /// </summary>
        protected void OnDestroy()
        {
            TNManager.onError -= OnError;
            TNManager.onConnect -= OnConnect;
            if(onDestroy != null)
            {
                onDestroy();
            }
        }

        protected void OnError(string msg)
        {
            Debuger.Log("[TNetLobbyManager]:OnError:" + msg);
            if (onAlert != null)
            {
                onAlert(msg);
            }
            ELROREL.Core.Global.GetUIManager.SwitchScene().Play(1);
        }

        /// <summary>
        /// A failed connection only raises an alert; nothing here retries.
        /// </summary>
        protected void OnConnect(bool success, string message)
        {
            Debuger.Log("[TNetLobbyManager]:OnConnect: success=" + success + " message=" + message);
            if (success)
            {
                joinRoomChannel();
            }
            else if (onAlert != null)
            {
                onAlert(message);
            }
        }

        private void joinRoomChannel()
        {
            ELROREL.Core.Global.GetUIManager.SwitchScene().Play(0, delegate () {
                TNManager.JoinChannel(ROOM_CHANNEL_ID, "tnet-room", false, MAX_PLAYER_LIMIT);
            });
        }

        //-----------------------------------
        // Public Members
        //-----------------------------------

        public void CreateAndJoinRoom()
        {
            // The integer Random.Range excludes 40000, so the port falls between 10000 and 39999.
            int gamePort = UnityEngine.Random.Range(10000, 40000);

            var client = GetComponent<TNLobbyClient>();
            // A TCP lobby client gets a TCP server type and any other client gets UDP. A
            // TNLobbyClient must exist on this object, or reading its remotePort throws.
            var type = client is TNTcpLobbyClient ?
                TNServerInstance.Type.Tcp :
                TNServerInstance.Type.Udp;

            // 先启动本地服务器
            if (TNServerInstance.Start(serverTcpPort, gamePort, client.remotePort, "server.dat", type))
            {
                // 连接本地服务器
                TNManager.Connect();
            }
        }

        public void JoinRoom(ServerList.Entry entry)
        {
            // Tries the external address first, then the internal one, so both internet and LAN
            // joins reach the host.
            TNManager.Connect(entry.externalAddress, entry.internalAddress);
        }

        /// <summary>
        /// The nickname becomes both the player name and the server name. Each is written only when
        /// it differs.
        /// </summary>
        public static void SyncTNetPlayerNameAndServerName()
        {
            var nickname = GameLocalDataHelper.Instance.data.nickname;
            if (TNManager.playerName != nickname)
            {
                TNManager.playerName = nickname;
            }

            if(TNServerInstance.serverName != nickname)
            {
                TNServerInstance.serverName = nickname;
            }
        }
    }
}
