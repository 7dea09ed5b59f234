using System.Collections.Generic;
using UnityEngine;
using ELROREL.Core.Data;
using Assets.Game.Scripts.Model;

namespace Assets.Game.Scripts
{
    /// <summary>
    /// Shared game resources: the car table (Config/Car), the gold packs (Config/Gold), effect
    /// prefabs and sound names. Loaded once, on first use.
    /// </summary>
    public class GlobalRes
    {
        private static GlobalRes _instance;

        public static GlobalRes Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GlobalRes();
                }
                return _instance;
            }
        }

        // In table order.
        public readonly List<CarModel> carModels = new List<CarModel>();

        public GameObject Effect_BrushPlayer = Resources.Load<GameObject>("Effect/Effect_BrushPlayer");
        public GameObject Effect_HitGround = Resources.Load<GameObject>("Effect/Effect_HitGround");

        public string Sound_BrushPlayer = "BrushPlayer";
        public string Sound_HitGround = "HitGround";

        private readonly Dictionary<string, int> _golds = new Dictionary<string, int>();

        private GlobalRes()
        {
            // Columns: id,name_EN,debris,starLevel,path_TNet,productID
            foreach (string[] row in ReadTable("Car"))
            {
                carModels.Add(new CarModel { id = int.Parse(row[0]), name_EN = row[1], debris = int.Parse(row[2]), starLevel = int.Parse(row[3]), path_TNet = row[4], productID = row[5] });
            }
            // Columns: productID,gold
            foreach (string[] row in ReadTable("Gold"))
            {
                _golds[row[0]] = int.Parse(row[1]);
            }
        }

        /// <summary>
        /// The rows of a CSV table under Config, header and blank lines left out.
        /// </summary>
        public static IEnumerable<string[]> ReadTable(string name)
        {
            string[] lines = Resources.Load<TextAsset>(PathData.CONFIG_PATH + name).text.Split('\n');
            for (int i = 1; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length > 0)
                {
                    yield return line.Split(',');
                }
            }
        }

        /// <summary>
        /// Null for an unknown id (-1 is the random choice).
        /// </summary>
        public CarModel GetCarModel(int id)
        {
            return carModels.Find(c => c.id == id);
        }

        /// <summary>
        /// The gold of a gold pack; 0 for a product that is not one.
        /// </summary>
        public int GetGold(string productID)
        {
            int gold;
            return _golds.TryGetValue(productID, out gold) ? gold : 0;
        }
    }
}
