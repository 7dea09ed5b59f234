/*
 * Drives the multiplayer game through the engine host, from the lobby scene to a room, into a
 * match and back out again, and checks map build points, camera follow and shake, car triggers,
 * slot assignment and the end of a match. The helpers ToLobby, ToRoom and ToMatch chain in that
 * order, and each advances engine time with EngineHost.Run so that scene loads and network replies
 * can settle. The tests then read shared static state such as TNetRoomPlayer.Mine,
 * TNetGameManager.Players and TNServerInstance, both to assert on it and to steer the next step.
 */
using System.Linq;
using System.Net;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.Map;
using Assets.Game.Scripts.TNetGame;
using Assets.Game.Scripts.TNetGame.Enumeration;
using Assets.Game.Scripts.TNetGame.Game;
using Assets.Game.Scripts.TNetGame.Game.Player;
using Assets.Game.Scripts.TNetGame.Room;
using Assets.Game.Scripts.UI.TNetGame;
using DG.Tweening;
using ELROREL.Core;
using TNet;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MultiplayerTests : EngineTest
{
    /// <summary>
    /// Returns the first component of type T on any object the engine host holds, or null when none
    /// has one; the tests rely on that null to show a scene has been left.
    /// </summary>
    static T Find<T>() where T : Component
    {
        return EngineHost.Objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    /// <summary>The lobby scene as the program loads it.</summary>
    static TNetLobbyManager ToLobby()
    {
        // Subscribed before the load so that the lobby scene itself, and every scene loaded later,
        // passes through Example.Scenes.Build by name.
        SceneManager.sceneLoaded += (s, m) => Example.Scenes.Build(s.name);
        SceneManager.LoadScene("tnet-lobby");
        // Half a second of engine time lets the scene finish loading before the lobby manager is
        // looked up.
        EngineHost.Run(0.5f);
        return Find<TNetLobbyManager>();
    }

    static TNetRoomManager ToRoom()
    {
        // Creating a room also starts a local server (the room test checks
        // TNServerInstance.isActive), and two seconds let the connection and the scene switch
        // complete.
        ToLobby().CreateAndJoinRoom();
        EngineHost.Run(2);
        return Find<TNetRoomManager>();
    }

    static TNetGameManager ToMatch()
    {
        ToRoom();
        // Once the only player is marked ready, everyone is ready, which starts the match; team
        // Blue and car 2 are otherwise arbitrary.
        TNetRoomPlayer.Mine.SetRoomPlayerData((byte)TNetTeamColor.Blue, 2, true);
        EngineHost.Run(2);
        return TNetGameManager.GetInstance();
    }

    [Fact]
    public void LobbyNamesPlayerAlertsFailedConnectAndJoinsListedServer()
    {
        // Set before the lobby loads, because the lobby copies the nickname into both the player
        // name and the server name.
        GameLocalDataHelper.Instance.data.nickname = "Ace";
        TNetLobbyManager lobby = ToLobby();
        Assert.Equal(("Ace", "Ace"), (TNManager.playerName, TNServerInstance.serverName));
        Assert.NotNull(Find<UITNetLobby>());
        var entry = new ServerList.Entry { externalAddress = new IPEndPoint(IPAddress.Loopback, 7777), internalAddress = new IPEndPoint(IPAddress.Parse("10.255.255.1"), 7777) };
        // Nothing listens on port 7777 yet, so this first join fails and the lobby raises an
        // "Unable to connect" alert instead of changing scene.
        lobby.JoinRoom(entry);
        EngineHost.Run(0.5f);
        Assert.StartsWith("Unable to connect", Global.GetUIManager.Alert().label.text);
        TNServerInstance.Start(7777, 0, 0, "server.dat", TNServerInstance.Type.Tcp); // the listed host
        lobby.JoinRoom(entry); // reached only through the external address
        EngineHost.Run(2);
        Assert.NotNull(Find<TNetRoomManager>());
        Assert.Null(Find<UITNetLobby>());
    }

    [Fact]
    public void RoomGivesSlotOneKeepsChoicesAndStartsMatchWhenAllReady()
    {
        TNetRoomManager room = ToRoom();
        Assert.True(TNServerInstance.isActive);
        TNetRoomPlayer mine = TNetRoomPlayer.Mine;
        // The sole player gets slot 1, not 0, and the static MySlot mirrors it; the selected car
        // starts at 0.
        Assert.Equal((1, 1, 0), (mine.slot, TNetRoomPlayer.MySlot, TNetRoomPlayer.MySelectCarID));
        // A player who is not ready keeps everyone in the room, which is why the same room manager
        // is still found afterwards.
        mine.SetRoomPlayerData((byte)TNetTeamColor.Blue, 3, false);
        EngineHost.Run(2);
        Assert.Same(room, Find<TNetRoomManager>());
        mine.SetRoomPlayerData((byte)TNetTeamColor.Blue, 3, true);
        EngineHost.Run(2);
        // The static team and car choices survive the switch from room to match.
        Assert.Equal((TNetTeamColor.Blue, 3), (TNetRoomPlayer.MyTeamColor, TNetRoomPlayer.MySelectCarID));
        Assert.NotNull(Find<TNetGameManager>());
    }

    [Fact]
    public void MatchSpawnsCountsDownScoresPausesAndLeaves()
    {
        ToRoom();
        // Runs when the match scene loads, before the car spawns, so moving the first build point
        // to (5,0,7) puts the car 6 units above it at (5,6,7).
        SceneManager.sceneLoaded += (s, m) =>
        {
            if (s.name == "tnet-game") Find<TNetMapManager>().playerBuildPoints[0].position = new Vector3(5, 0, 7);
        };
        TNetRoomPlayer.Mine.SetRoomPlayerData(0, 1, true);
        EngineHost.Run(2);
        TNetGameManager game = TNetGameManager.GetInstance();
        TNetPlayer car = Assert.Single(TNetGameManager.Players.ToArray());
        Assert.Equal(new Vector3(5, 6, 7), car.transform.position); // 6 above slot 1's point
        Assert.Same(car.transform, game.cameraManager.target);
        Assert.Contains("[Sound] Sound/BrushPlayer", Log);
        // The countdown has been ticking during the two-second run, so it is checked within a
        // window; the label shows it as a plain integer.
        Assert.InRange(game.countdown, 175, 179);
        Assert.Equal(game.countdown.ToString(), Find<UITNetGame>().lab_Countdown.text);

        TNetGameManager.RedTeamAddScore(3);
        TNetGameManager.BlueTeamAddScore(2);
        Assert.Equal((3, 2), (game.scoreRedTeam, game.scoreBlueTeam));
        game.Pause();
        int paused = game.countdown;
        // While paused, three seconds pass without the countdown changing.
        EngineHost.Run(3);
        Assert.Equal(paused, game.countdown);
        game.Play();
        // The extra 0.01 s makes sure exactly one whole-second tick is crossed after Play, so the
        // countdown drops by one.
        EngineHost.Run(1.01f);
        Assert.Equal(paused - 1, game.countdown);

        game.BackToRoom();
        EngineHost.Run(2);
        Assert.Null(Find<UITNetGame>());
        TNetRoomPlayer.Mine.SetRoomPlayerData(0, 1, true); // back in the room: all ready starts again
        EngineHost.Run(2);
        // Stopping the server takes the player back to the lobby scene.
        TNetGameManager.GetInstance().DisconnectAndStopServer();
        EngineHost.Run(2);
        Assert.False(TNServerInstance.isActive);
        Assert.NotNull(Find<TNetLobbyManager>());
    }

    /// <summary>
    /// Fallback point returned whenever an index is out of range or no weighted pick is possible.
    /// </summary>
    static readonly Vector3 Center = new Vector3(0, 1, 0);

    static TNetMapManager Map(params int[] weights)
    {
        var map = new GameObject("TNetMapManager").AddComponent<TNetMapManager>();
        map.centerPoint.position = Center;
        map.playerBuildPoints = weights.Select((w, i) => new PositionPoint { position = new Vector3(i, 0, 0), weight = w }).ToArray();
        // Item points copy the player points with z set to 1, so a test can tell from z which list
        // a pick came from.
        map.itemBuildPoints = map.playerBuildPoints.Select(p => { p.position.z = 1; return p; }).ToArray();
        // Init is called only after both point arrays are set.
        map.Init();
        return map;
    }

    [Fact]
    public void MapGivesPointsByIndexAndAtRandom()
    {
        TNetMapManager map = Map(1, 1, 1);
        Assert.Equal(new Vector3(2, 0, 0), map.GetPlayerBuildPointByIndex(2).position);
        Assert.Equal(new Vector3(1, 0, 1), map.GetItemBuildPointByIndex(1).position);
        // Both -1 and 3 fall outside the three points, so each returns the center.
        Assert.Equal(Center, map.GetPlayerBuildPointByIndex(-1).position);
        Assert.Equal(Center, map.GetItemBuildPointByIndex(3).position);
        // With 300 uniform draws over three points, every x from 0 to 2 is expected to appear.
        var seen = Enumerable.Range(0, 300).Select(i => map.RandomGetPlayerBuildPointByIndex().position.x).Distinct();
        Assert.Equal(new[] { 0f, 1f, 2f }, seen.OrderBy(x => x));
        Assert.Equal(1f, map.RandomGetItemBuildPointByIndex().position.z);
    }

    [Fact]
    public void WeightedPicksFollowTheWeights()
    {
        // Weights 0,1,3,0 sum to 4, so index 1 should get about 4000 × 1/4 = 1000 picks, checked
        // within 850–1150; index 2 gets about 3000.
        TNetMapManager map = Map(0, 1, 3, 0);
        var player = Enumerable.Range(0, 4000).GroupBy(i => map.RandomGetPlayerBuildPointByWeight().position.x).ToDictionary(g => g.Key, g => g.Count());
        var item = Enumerable.Range(0, 4000).GroupBy(i => map.RandomGetItemBuildPointByWeight().position.x).ToDictionary(g => g.Key, g => g.Count());
        foreach (var picks in new[] { player, item })
        {
            Assert.Equal(new[] { 1f, 2f }, picks.Keys.OrderBy(x => x)); // weight 0 never
            Assert.InRange(picks[1f], 850, 1150);
        }
        // When every weight is 0 there is nothing to pick, and the center comes back instead.
        Assert.Equal(Center, Map(0, 0).RandomGetPlayerBuildPointByWeight().position);
    }

    [Fact]
    public void CameraSnapsFollowsAboveTheLimitAndShakesOnce()
    {
        var cameraManager = new GameObject("TNetCameraManager").AddComponent<TNetCameraManager>();
        cameraManager.mainCamera = new GameObject("Main Camera").transform;
        // The camera is a child of the rig; following moves the rig, and shaking moves only the
        // camera's local position.
        cameraManager.mainCamera.SetParent(cameraManager.transform, false);
        cameraManager.cameraFollowHeightLimited = 10;
        var target = new GameObject("car").transform;
        target.position = new Vector3(4, 0, 0);
        cameraManager.SetTarget(target);
        // SetTarget snaps at once to the target plus (0,25,-15): (4,0,0) becomes (4,25,-15).
        Assert.Equal(new Vector3(4, 25, -15), cameraManager.transform.position);
        target.position = new Vector3(-6, -100, 0);
        EngineHost.Run(4);
        // The rig follows x to -6, but its height stays at the limit of 10 rather than following
        // the target down to -100.
        Assert.True((cameraManager.transform.position - new Vector3(-6, 10, -15)).magnitude < 0.01f);

        cameraManager.Shake(0.5f);
        EngineHost.Run(0.25f);
        Assert.NotEqual(Vector3.zero, cameraManager.mainCamera.localPosition);
        cameraManager.Shake(0.5f); // ignored while shaking
        EngineHost.Run(0.3f);
        // The second Shake call is dropped, so 0.55 s after the first call no tween remains and
        // the camera is back at its local origin.
        Assert.False(DOTween.IsTweening(cameraManager.mainCamera));
        Assert.Equal(Vector3.zero, cameraManager.mainCamera.localPosition);
    }

    [Fact]
    public void CarTriggersFlagBoundaryAndGround()
    {
        ToMatch();
        TNetPlayer car = TNetGameManager.Players[0];
        var point = new GameObject("TriggerPoint");
        // The trigger point sits on the car, so collider messages sent to it set flags on that
        // car.
        point.transform.SetParent(car.transform, false);
        point.AddComponent<TNetTriggerPoint>();
        var boundary = Object.Instantiate(Resources.Load<GameObject>("Map/TriggerCollision"));
        boundary.tag = "Boundary";
        var ground = new GameObject("Ground") { tag = "Ground" };

        point.SendMessage("OnTriggerEnter", boundary.AddComponent<Collider>());
        Assert.True(car.isOutTheBoundary);
        Assert.Contains(EngineHost.Objects, o => o.name == "effect(Clone)" && o.transform.position == car.transform.position);
        // The car gets a downward speed of 9 before it touches the ground, the case in which the
        // hit-ground effect and sound are expected.
        car.controller.myRigidbody.velocity = new Vector3(0, -9, 0);
        point.SendMessage("OnTriggerEnter", ground.AddComponent<Collider>());
        Assert.True(car.isOnTheGround);
        Assert.Contains(EngineHost.Objects, o => o.name == "Effect_HitGround(Clone)");
        Assert.Contains("[Sound] Sound/HitGround", Log);
        point.SendMessage("OnTriggerExit", ground.GetComponent<Collider>());
        Assert.False(car.isOnTheGround);
    }

    [Fact]
    public void HostGivesLowestFreeSlots()
    {
        ToRoom();
        // Adds four room players on the room channel; the host hands out 2, 3 and 4, and with
        // slots 1–4 taken the fifth player gets 0.
        for (int i = 0; i < 4; i++) TNManager.Instantiate(TNetLobbyManager.ROOM_CHANNEL_ID, "RCC_CreateTNetRoomPlayer", "TNetGame/TNetRoomPlayer", false);
        EngineHost.Run(0.1f);
        Assert.Equal(new[] { 1, 2, 3, 4, 0 }, TNetRoomManager.RoomPlayers.ToArray().Select(p => (int)p.slot));
        // Frees slot 2, so the next player created gets 2 as the lowest free slot, and is appended
        // at index 4.
        Object.Destroy(TNetRoomManager.RoomPlayers[1].gameObject);
        EngineHost.Run(0.1f);
        TNManager.Instantiate(TNetLobbyManager.ROOM_CHANNEL_ID, "RCC_CreateTNetRoomPlayer", "TNetGame/TNetRoomPlayer", false);
        Assert.Equal(2, TNetRoomManager.RoomPlayers[4].slot);
    }

    [Fact]
    public void MatchEndsOnTheTickAfterZeroAndShowsTheRanking()
    {
        TNetGameManager game = ToMatch();
        TNetGameManager.Players[0].score = 4;
        TNetGameManager.RedTeamAddScore(3);
        while (game.countdown > 0) EngineHost.Frame();
        EngineHost.Run(0.9f);
        Assert.Equal("0", Find<UITNetGame>().lab_Countdown.text);
        Assert.Null(Find<UITNetTimeOver>());
        // The label holds "0" for most of a second, and only the next tick pauses the game and
        // opens the time-over panel.
        EngineHost.Run(0.2f);
        Assert.True(game.isPause);
        UITNetTimeOver over = Find<UITNetTimeOver>();
        // The single player with score 4 is ranked first; the red team has 3 from RedTeamAddScore
        // and the blue team has none.
        Assert.Equal(("1. Player 4\n", "No.1", "3", "0"), (over.lab_Ranking.text, over.lab_Self.text, over.lab_TeamRedScore.text, over.lab_TeamBlueScore.text));
    }
}
