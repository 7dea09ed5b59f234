/*
 * Runs a match on each client. It subscribes to network events, spawns the local player's car at
 * the point for its room slot, and drives a countdown, pause state and team scores with the host
 * as the authority. Clients send score additions to the host, which adds them, flags a change and
 * sends the totals to the others from Update. Countdown, pause and game over go out as saved RFCs.
 * When the host's countdown passes zero, every client pauses, copies the player list into static
 * result arrays and opens the time-over UI.
 */
using System;
using UnityEngine;
using System.Collections;
using TNet;
using Assets.Game.Scripts.TNetGame.Game;
using Assets.Game.Scripts.TNetGame.Game.Player;
using TNetPlayer = Assets.Game.Scripts.TNetGame.Game.Player.TNetPlayer;
using Assets.Game.Scripts.TNetGame.Room;
using Assets.Game.Scripts.TNetGame.Enumeration;
using ELROREL.Core;
using ELROREL.Core.Manager;
using Assets.Game.Scripts.UI.TNetGame;

namespace Assets.Game.Scripts.TNetGame
{
    [RequireComponent(typeof(TNObject))]
    [AddComponentMenu("Game/TNetGame/TNetGameManager")]
    public class TNetGameManager : TNBehaviour
    {
        /// <summary>
        /// Shared registry of spawned players, filled through AddPlayer and RemovePlayer. GetPlayer
        /// and the result table read from it.
        /// </summary>
        public static List<TNetPlayer> Players = new List<TNetPlayer>();

        /// <summary>
        /// Set in Awake. The static helpers below return defaults while it is null.
        /// </summary>
        protected static TNetGameManager Instance;

        public TNetCameraManager cameraManager;

        public TNetMapManager mapManager;

        /// <summary>
        /// Advanced only while the game is not paused, so the countdown tick and the periodic asset
        /// unload both stop during a pause.
        /// </summary>
        public TimerManager gameTimerManager = new TimerManager();

        public TNetGameMode gameMode;

        private static Camera _MainCamera;

        public static Camera MainCamera
        {
            get {
                // Unity's null check also catches a destroyed camera, so the cache refreshes to
                // the current Camera.main.
                if(_MainCamera == null)
                {
                    _MainCamera = Camera.main;
                }

                return _MainCamera;
            }
        }

        /// <summary>
        /// 游戏是否暂停
        /// </summary>
        public bool isPause;

        /// <summary>
        /// 倒计时(秒)
        /// </summary>
        public int countdown;

        /// <summary>
        /// 红队分数
        /// </summary>
        public int scoreRedTeam;

        /// <summary>
        /// 蓝队分数
        /// </summary>
        public int scoreBlueTeam;

        /// <summary>
        /// Raised by the host's score RFCs and cleared once the totals are sent, so several
        /// additions in one frame cost a single message.
        /// </summary>
        public bool syncTNetGameManagerFlag;

        public Action<string> onAlert;

        public Action onDestroy;

        public Action<int> onUpdateCountdown;

        /// <summary>
        /// Result data written by calculateResultData at game over. They are static, so they
        /// outlive this component.
        /// </summary>
        public static string[] Nicknames;

        public static int[] Scores;

        public static int SelfIndex;

        public static int TeamRedScore, TeamBlueScore;

        /// <summary>
        /// mapManager.Init runs here so the weight totals exist before any weighted spawn pick. The
        /// countdown starts at 180 seconds, with both team scores at 0.
        /// </summary>
        protected void Awake()
        {
            Instance = this;
            TNManager.onError += OnError;
            TNManager.onDisconnect += OnDisconnect;
            TNManager.onPlayerJoin += OnPlayerJoin;
            TNManager.onJoinChannel += OnJoinChannel;
            TNManager.onLeaveChannel += OnLeaveChannel;
            mapManager.Init();
            gameTimerManager.Regist((timer) =>
            {
                Resources.UnloadUnusedAssets();
            }, 64, -1);
            gameTimerManager.Regist(tick, 1, -1);
            gameMode = TNetRoomManager.GameMode;
            isPause = false;
            countdown = 180;
            scoreRedTeam = scoreBlueTeam = 0;
            ELROREL.Core.Global.GetUIManager.SwitchScene().Play(1);
            ELROREL.Core.Global.GetUIManager.OpenUI<UITNetGame>("TNetGame/UITNetGame").Reset(this);
        }

        protected IEnumerator Start()
        {
            while (TNManager.isJoiningChannel)
            {
                yield return null;
            }

            // Slot 1 maps to the first spawn point. Slot 0 maps to -1, which the map manager turns
            // into the center point. The car appears 6 units above the point.
            var pp = mapManager.GetPlayerBuildPointByIndex(TNetRoomPlayer.MySlot - 1);
            var pos = pp.position;
            pos.y += 6;
            var angle = pp.angle;
            var model = GlobalRes.Instance.GetCarModel(TNetRoomPlayer.MySelectCarID);
            var path = "TNetGame/Car/" + model.path_TNet;
            // Goes through the RCC below, so every client builds the car from the same prefab
            // path, position and angle.
            TNManager.Instantiate(tno.channelID, "RCC_CreateTNetPlayer", path, false,pos, angle);
        }

        protected void OnDestroy()
        {
            TNManager.onError -= OnError;
            TNManager.onDisconnect -= OnDisconnect;
            TNManager.onPlayerJoin -= OnPlayerJoin;
            TNManager.onJoinChannel -= OnJoinChannel;
            TNManager.onLeaveChannel -= OnLeaveChannel;
            if (onDestroy != null)
            {
                onDestroy();
            }
        }

        protected void Update()
        {
            if (!isPause)
            {
                gameTimerManager.Update(Time.deltaTime);
            }

            // Runs even while paused, so score totals still reach the others.
            syncTNetGameManager();
        }

        protected void OnError(string msg)
        {
            Debuger.Log("[TNetGameManager]:OnError:" + msg);
            if (onAlert != null)
            {
                onAlert(msg);
            }
            ELROREL.Core.Global.GetUIManager.SwitchScene().Play(1);
        }

        protected void OnDisconnect()
        {
            Debuger.Log("[TNetGameManager]:OnDisconnect");
            ELROREL.Core.Global.GetUIManager.SwitchScene().Play(0, delegate () {
                UnityEngine.SceneManagement.SceneManager.LoadScene("tnet-lobby");
            });
        }

        protected void OnPlayerJoin(int channelID, Player p)
        {
            Debuger.Log("[TNetGameManager]:OnPlayerJoin: player=" + p.id + " channelID=" + channelID);
        }

        protected void OnJoinChannel(int channelID, bool success, string message)
        {
            Debuger.Log("[TNetGameManager]:OnJoinChannel: channelID=" + channelID + " success=" + success + message);

            // 如果不能用 UDP 的话
            if (success && !TNManager.canUseUDP)
            {
                // 和那些客户端联机时，关闭Nagle's 算法，以降低延时
                TNManager.noDelay = true;
            }
        }

        protected void OnLeaveChannel(int channelID)
        {
            Debuger.Log("[TNetGameManager]:OnLeaveChannel: channelID=" + channelID);

            // 如果之前关闭了他们的 Nagle 算法，退出游戏时恢复
            if (!TNManager.canUseUDP)
            {
                // 还原 Nagle 算法，避免消息不必要的发送
                TNManager.noDelay = false;
            }
        }

        /// <summary>
        /// Builds the car on each client and plays the spawn effect and sound there. It returns the
        /// controller's GameObject as the object TNet tracks.
        /// </summary>
        [RCC]
        public static GameObject RCC_CreateTNetPlayer(GameObject prefab, Vector3 position, Vector3 angle)
        {
            var player = Instantiate(prefab, position, Quaternion.Euler(angle)).GetComponent<TNetPlayer>();
            Instantiate(GlobalRes.Instance.Effect_BrushPlayer, position, Quaternion.identity);
            ELROREL.Core.Global.GetSoundManager.PlayEF(GlobalRes.Instance.Sound_BrushPlayer, 1, 1);
            return player.controller.myGameObject;
        }

        [RFC]
        public void RFC_SetIsPause(bool isPause)
        {
            this.isPause = isPause;
        }

        [RFC]
        public void RFC_SetCountdown(int countdown)
        {
            this.countdown = countdown;
            if(onUpdateCountdown != null)
            {
                onUpdateCountdown(countdown);
            }
        }

        [RFC]
        public void RFC_GameOver()
        {
            // Pausing stops the timer manager, so tick no longer runs and game over is not sent a
            // second time.
            isPause = true;
            calculateResultData();
            ELROREL.Core.Global.GetUIManager.OpenUI<UITNetTimeOver>("TNetGame/UITNetTimeOver").Reset();
        }

        [RFC]
        public void RFC_SyncTNetGameManager(int scoreRedTeam, int scoreBlueTeam)
        {
            this.scoreRedTeam = scoreRedTeam;
            this.scoreBlueTeam = scoreBlueTeam;
        }

        /// <summary>
        /// Runs on the host, which is where RedTeamAddScore sends it. Red at 3 plus 2 becomes 5,
        /// and the next Update sends 5 to the others.
        /// </summary>
        [RFC]
        public void RFC_RedTeamAddScore(int addition)
        {
            scoreRedTeam += addition;
            syncTNetGameManagerFlag = true;
        }

        [RFC]
        public void RFC_BlueTeamAddScore(int addition)
        {
            scoreBlueTeam += addition;
            syncTNetGameManagerFlag = true;
        }

        private void joinRoomChannel()
        {
            ELROREL.Core.Global.GetUIManager.SwitchScene().Play(0, delegate () {
                TNManager.JoinChannel(TNetLobbyManager.ROOM_CHANNEL_ID, "tnet-room", false, TNetLobbyManager.MAX_PLAYER_LIMIT);
            });
        }

        /// <summary>
        /// Host only. From 180 the host sends 179 down to 0. The tick after 0 drops the count to
        /// -1, which ends the game on the host and then on everyone else.
        /// </summary>
        private void tick(Timer timer)
        {
            if (TNManager.isHosting)
            {
                countdown--;
                if(countdown < 0)
                {
                    RFC_GameOver();
                    tno.Send("RFC_GameOver", Target.OthersSaved);
                } else {
                    RFC_SetCountdown(countdown);
                    tno.Send("RFC_SetCountdown", Target.OthersSaved, countdown);
                }
            }
        }

        private void syncTNetGameManager()
        {
            // 如果是主机，且标志为真，则发送信息
            if (TNManager.isHosting && syncTNetGameManagerFlag)
            {
                // Cleared before sending, so a score that arrives later raises it again for the
                // next Update.
                syncTNetGameManagerFlag = false;
                tno.Send("RFC_SyncTNetGameManager", Target.OthersSaved, scoreRedTeam, scoreBlueTeam);
            }
        }

        private void calculateResultData()
        {
            // Sorts a copy, so sorting by score leaves Players in its original order.
            List<TNetPlayer> tnetPlayers = new List<TNetPlayer>();
            var ps = Players.ToArray();
            for (int i = 0; i < ps.Length; i++)
            {
                tnetPlayers.Add(ps[i]);
            }
            tnetPlayers.Sort(UITNetGame.CompareTNetPlayerByScore);

            Nicknames = new string[tnetPlayers.Count];
            Scores = new int[Nicknames.Length];
            for (int i = 0; i < Nicknames.Length; i++)
            {
                Nicknames[i] = tnetPlayers[i].tno.owner.name;
                Scores[i] = tnetPlayers[i].score;

                // If no listed player is the local one, SelfIndex keeps its previous value.
                if (tnetPlayers[i].IsMine())
                {
                    SelfIndex = i;
                }
            }

            TeamRedScore = scoreRedTeam;
            TeamBlueScore = scoreBlueTeam;

        }

        //-----------------------------------
        // Public Members
        //-----------------------------------

        public void DisconnectAndStopServer()
        {
            // Stops the server only if this process is running one, as the host does after
            // CreateAndJoinRoom.
            TNManager.Disconnect();
            if (TNServerInstance.isActive)
            {
                TNServerInstance.Stop();
            }
        }

        public void BackToRoom()
        {
            joinRoomChannel();
        }

        /// <summary>
        /// Applies the change here first, then sends it as a saved RFC so the others and later
        /// joiners get the same state.
        /// </summary>
        public void Play()
        {
            RFC_SetIsPause(false);
            tno.Send("RFC_SetIsPause", Target.OthersSaved, false);
        }

        public void Pause()
        {
            RFC_SetIsPause(true);
            tno.Send("RFC_SetIsPause", Target.OthersSaved, true);
        }

        public static void AddPlayer(TNetPlayer player)
        {
            Players.Add(player);
        }

        public static void RemovePlayer(TNetPlayer player)
        {
            Players.Remove(player);
        }

        /// <summary>
        /// Matches on the owning player's ID, searching from the end. Returns null when no player
        /// has that ID.
        /// </summary>
        public static TNetPlayer GetPlayer(int id)
        {
            for (int i = Players.Count - 1; i >= 0; --i)
            {
                if (Players[i].tno.ownerID == id)
                {
                    return Players[i];
                }
            }
            return null;
        }

        public static TNetGameManager GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Reports paused when no game manager exists.
        /// </summary>
        public static bool IsPause()
        {
            if(Instance == null)
            {
                return true;
            }
            return Instance.isPause;
        }

        public static TNetGameMode GetGameMode()
        {
            return Instance != null ? Instance.gameMode : TNetGameMode.MeleeMode;
        }

        /// <summary>
        /// Additions are made on the host so the totals have one source. The call is dropped when
        /// no game manager exists.
        /// </summary>
        public static void RedTeamAddScore(int addition)
        {
            if(Instance == null)
            {
                return;
            }
            Instance.tno.Send("RFC_RedTeamAddScore", Target.Host, addition);
        }

        public static void BlueTeamAddScore(int addition)
        {
            if (Instance == null)
            {
                return;
            }
            Instance.tno.Send("RFC_BlueTeamAddScore", Target.Host, addition);
        }
    }
}
