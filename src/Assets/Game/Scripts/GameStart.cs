using UnityEngine;
using ELROREL.Core;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.UI;

namespace Assets.Game.Scripts
{
    /// <summary>
    /// On the first scene: applies the saved sound and shadow settings and opens the start menu.
    /// </summary>
    [AddComponentMenu("Game/GameStart")]
    public class GameStart : MonoBehaviour
    {
        void Start()
        {
            GameLocalData data = GameLocalDataHelper.Instance.data;
            AudioListener.volume = data.isEnableListener ? 1 : 0;
            if (data.isEnableShadow)
            {
                QualitySettings.IncreaseLevel();
            }
            else
            {
                QualitySettings.DecreaseLevel();
            }
            Global.GetUIManager.OpenUI("UIStart").GetComponent<UIStart>().Reset();
        }
    }
}
