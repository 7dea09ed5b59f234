/*
 * Shows the selected game mode's localized name as a title animation, then closes itself and runs
 * a caller-supplied action. Callers use Play, since Reset does nothing: Play fills the label,
 * stores the callback and starts the tween. When the tween finishes, the UI closes through
 * CloseUIAndClearUIBuffer before the callback runs.
 */
using ELROREL.Core;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.GameMode;
using System;

namespace Assets.Game.Scripts.UI
{
    [UnityEngine.AddComponentMenu("Game/UI/UITitle")]
    public class UITitle : UIBase
    {
        public UIPlayTween tween;
        public UILabel lab_Title;
        public Action callback;
        public override void Init()
        {
            tween.resetOnPlay = true;
            tween.onFinished.Add(new EventDelegate(this.onUIPlayTweenFinished));
        }

        public override void Reset()
        {
        }

        public override void Dispose()
        {
            tween.onFinished.Clear();
        }

        /// <summary>
        /// A game mode type not listed here falls back to the NONE key, which still goes through
        /// the language lookup.
        /// </summary>
        string getGameModeName()
        {
            string key = string.Empty;
            switch (BaseGameMode.SelectGameModeType)
            {
                case GameModeType.EndlessMode:
                    key = "ENDLESS MODE";
                    break;
                case GameModeType.DestroyMode:
                    key = "DESTROY MODE";
                    break;
                case GameModeType.CollectionMode:
                    key = "COLLECTION MODE";
                    break;
                case GameModeType.OccupyMode:
                    key = "OCCUPY MODE";
                    break;
                default:
                    key = "NONE";
                    break;
            }
            return LanguageHelper.Instance.GetString(key);
        }

        public void Play(Action callback)
        {
            lab_Title.text = getGameModeName();
            this.callback = callback;
            tween.Play(true);
        }
        void onUIPlayTweenFinished()
        {
            Global.GetUIManager.CloseUIAndClearUIBuffer(myGameObject);
            if (callback != null)
            {
                callback();
            }
        }
    }
}
