// The host's part of the scenes: engine scenes are not written, so each scene's objects are built
// here as the scene file would hold them, when the game's code loads that scene.
using Assets.Game.Scripts;
using Assets.Game.Scripts.TNetGame;
using Assets.Game.Scripts.TNetGame.Game;
using Assets.Game.Scripts.TNetGame.Room;
using TNet;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Scenes
    {
        public const string First = "start";

        /// <summary>Starts the program on a fresh engine: the first scene loads on the next frame.</summary>
        public static void Start()
        {
            SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
            SceneManager.LoadScene(First);
        }

        public static void Build(string sceneName)
        {
            Debug.Log("[Scene] " + sceneName);
            switch (sceneName)
            {
                case "tnet-lobby":
                    var lobby = new GameObject("TNetLobbyManager");
                    lobby.SetActive(false);
                    lobby.AddComponent<TNTcpLobbyClient>();
                    lobby.AddComponent<TNetLobbyManager>();
                    lobby.SetActive(true);
                    break;
                case "tnet-room":
                    new GameObject("TNetRoomManager").AddComponent<TNetRoomManager>();
                    break;
                case "tnet-game":
                    var camera = new GameObject("Main Camera") { tag = "MainCamera" };
                    camera.AddComponent<Camera>();
                    var game = new GameObject("TNetGameManager");
                    game.SetActive(false);
                    var cameraManager = new GameObject("TNetCameraManager").AddComponent<TNetCameraManager>();
                    camera.transform.SetParent(cameraManager.transform, false);
                    cameraManager.mainCamera = camera.transform;
                    var manager = game.AddComponent<TNetGameManager>();
                    manager.mapManager = new GameObject("TNetMapManager").AddComponent<TNetMapManager>();
                    manager.cameraManager = cameraManager;
                    game.SetActive(true);
                    break;
                default:
                    new GameObject("GameStart").AddComponent<GameStart>();
                    break;
            }
        }
    }
}
