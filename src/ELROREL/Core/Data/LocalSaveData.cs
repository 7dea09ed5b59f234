/*
 * Keeps a single string under the PlayerPrefs key "data" and writes it out at once; GetData
 * returns an empty string when nothing was saved.
 */
namespace ELROREL.Core.Data
{
    using UnityEngine;

    public class LocalSaveData
    {
        public static void SaveData(string data)
        {
            PlayerPrefs.SetString("data", data);
            PlayerPrefs.Save();
        }

        public static string GetData()
        {
            return PlayerPrefs.GetString("data", string.Empty);
        }
    }
}
