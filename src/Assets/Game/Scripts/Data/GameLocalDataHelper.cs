/*
 * Keeps the game's saved settings and progress as one GameLocalData behind a lazily created
 * singleton. Callers change data in place and must call Save to write it back as JSON.
 */
using UnityEngine;
using ELROREL.Core.Data;

namespace Assets.Game.Scripts.Data
{
    /// <summary>
    /// Reads the saved data once, on first use; defaults when nothing is saved.
    /// </summary>
    public class GameLocalDataHelper
    {
        private static GameLocalDataHelper _instance;

        public static GameLocalDataHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameLocalDataHelper();
                }
                return _instance;
            }
        }

        public GameLocalData data;

        private GameLocalDataHelper()
        {
            string json = LocalSaveData.GetData();
            data = string.IsNullOrEmpty(json) ? new GameLocalData() : JsonUtility.FromJson<GameLocalData>(json);
        }

        /// <summary>
        /// Serializes the whole data object each time, so any change made to data since the last
        /// call is kept only by calling this.
        /// </summary>
        public void Save()
        {
            LocalSaveData.SaveData(JsonUtility.ToJson(data));
        }
    }
}
