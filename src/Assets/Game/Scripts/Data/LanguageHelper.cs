using System.Collections.Generic;
using UnityEngine;
using ELROREL.Core.Data;

namespace Assets.Game.Scripts.Data
{
    /// <summary>
    /// Texts are keyed by their English wording. Chinese (language 2) comes from the table
    /// Config/Language, one "KEY&lt;tab&gt;text" line per key; a key missing there stays as it is.
    /// </summary>
    public class LanguageHelper
    {
        private static LanguageHelper _instance;

        public static LanguageHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LanguageHelper();
                }
                return _instance;
            }
        }

        private Dictionary<string, string> _chinese;

        public string GetString(string key)
        {
            if (GameLocalDataHelper.Instance.data.language != 2)
            {
                return key;
            }
            if (_chinese == null)
            {
                _chinese = new Dictionary<string, string>();
                foreach (string line in Resources.Load<TextAsset>(PathData.CONFIG_PATH + "Language").text.Split('\n'))
                {
                    string[] cells = line.TrimEnd('\r').Split('\t');
                    if (cells.Length == 2)
                    {
                        _chinese[cells[0]] = cells[1];
                    }
                }
            }
            string text;
            return _chinese.TryGetValue(key, out text) ? text : key;
        }
    }
}
