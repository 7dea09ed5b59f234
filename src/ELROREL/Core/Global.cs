namespace ELROREL.Core
{
    using UnityEngine;
    using ELROREL.Core.Manager;

    /// <summary>
    /// Global access to the managers. They live as components on one object that is made on
    /// first use and kept across scenes.
    /// </summary>
    public class Global
    {
        private static GameObject _managerObject = null;

        private static UIManager _uiManager = null;

        private static SoundManager _soundManager = null;

        public static GameObject ManagerObject
        {
            get
            {
                if (_managerObject == null)
                {
                    _managerObject = new GameObject("ManagerObject");
                    Object.DontDestroyOnLoad(_managerObject);
                }
                return _managerObject;
            }
        }

        public static UIManager GetUIManager
        {
            get
            {
                if (_uiManager == null)
                {
                    _uiManager = ManagerObject.AddComponent<UIManager>();
                }
                return _uiManager;
            }
        }

        public static SoundManager GetSoundManager
        {
            get
            {
                if (_soundManager == null)
                {
                    _soundManager = ManagerObject.AddComponent<SoundManager>();
                }
                return _soundManager;
            }
        }

        /// <summary>
        /// 1 plus or minus up to range.
        /// </summary>
        public static float GetRandomPitch(float range)
        {
            return 1f + Random.Range(-range, range);
        }
    }
}
