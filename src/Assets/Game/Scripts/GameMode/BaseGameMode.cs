using UnityEngine;
using ELROREL.Core.Tool;
using Assets.Game.Scripts.Data;

namespace Assets.Game.Scripts.GameMode
{
    /// <summary>
    /// What the game modes share: the scene camera, the chosen mode and the car to drive.
    /// </summary>
    public class BaseGameMode
    {
        public static Camera MainCamera;

        public static GameModeType SelectGameModeType;

        /// <summary>
        /// The saved car, or for -1 (random) one of the owned cars picked at random.
        /// </summary>
        public static int GetSelectCarID()
        {
            GameLocalData data = GameLocalDataHelper.Instance.data;
            if (data.selectCarID == -1)
            {
                return data.ownedCarIDs[Random.Range(0, data.ownedCarIDs.Count)];
            }
            return data.selectCarID;
        }

        /// <summary>
        /// Loads the scene of the selected mode again, so it starts with the selected car. The
        /// flag is not read: no caller passes anything but false.
        /// </summary>
        public static void LoadSceneBySelect(bool b)
        {
            LoadHelper.LoadScene(SelectGameModeType.ToString());
        }
    }
}
