// The host's part of the scenes: engine scenes are not written, so each scene's objects are built
// here as the scene file would hold them, when the game's code loads that scene. Prefabs get their
// fields' placeholders from the engine stand-in; what their files hold beyond that is added at start.
using System.Linq;
using Assets.Game.Scripts;
using Assets.Game.Scripts.TNetGame;
using Assets.Game.Scripts.TNetGame.Game;
using Assets.Game.Scripts.TNetGame.Room;
using Assets.Game.Scripts.UI;
using ELROREL.Core.Data;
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
            FillPrefabs();
            SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
            SceneManager.LoadScene(First);
        }

        /// <summary>
        /// The shop's entries, one a row of the gold and the car table, each named by its productID,
        /// and the garage's three star levels (the car table's run 1 to 3).
        /// </summary>
        private static void FillPrefabs()
        {
            UIShop shop = Resources.Load<GameObject>(PathData.UI_PATH + "UIShop").GetComponent<UIShop>();
            shop.ui_ShopGolds = GlobalRes.ReadTable("Gold").Select(row =>
            {
                UIShopGold entry = Entry<UIShopGold>(shop.panel_Gold, row[0]);
                entry.productID = row[0];
                entry.shop = shop;
                return entry;
            }).ToArray();
            shop.ui_ShopCars = GlobalRes.Instance.carModels.Select(carModel =>
            {
                UIShopCar entry = Entry<UIShopCar>(shop.panel_Car, carModel.productID);
                entry.id = carModel.id;
                entry.shop = shop;
                return entry;
            }).ToArray();
            UISelectCar garage = Resources.Load<GameObject>(PathData.UI_PATH + "UISelectCar").GetComponent<UISelectCar>();
            garage.go_StarLevels = Enumerable.Range(1, 3).Select(level => new GameObject("star" + level)).ToArray();
            foreach (GameObject star in garage.go_StarLevels) star.transform.SetParent(garage.transform, false);
        }

        private static T Entry<T>(GameObject panel, string name) where T : Component
        {
            T entry = Object.Instantiate(Resources.Load<GameObject>(PathData.UI_PATH + typeof(T).Name), panel.transform).GetComponent<T>();
            entry.name = name;
            return entry;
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
