using System;
using System.Collections.Generic;

namespace Assets.Game.Scripts.Data
{
    /// <summary>
    /// Everything the game keeps between runs, saved as one JSON string. The initial values are
    /// the defaults of a first start.
    /// </summary>
    [Serializable]
    public class GameLocalData
    {
        // 1 English, 2 Chinese.
        public int language = 1;
        public string nickname = "Player";
        public int gold;
        public int debris;
        public int games;
        public int guid;
        // -1 means a random owned car.
        public int selectCarID = -1;
        public List<int> ownedCarIDs = new List<int> { 0 };
        public bool isEnableListener = true;
        public bool isEnableShadow = true;
        public int controlMode;
    }
}
