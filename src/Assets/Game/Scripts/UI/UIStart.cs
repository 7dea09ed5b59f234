/*
 * Runs the start menu. Init wires each button's press handler. Reset refreshes the logo, the
 * localized labels, the gold, the guide hints and the reward button, then plays the opening tween.
 * Update keeps an arrow over the player. Most buttons act on release: they play a closing tween,
 * and through playTweenFinishedCallback the menu closes and the next screen opens once that tween
 * ends. RaldaZoAdsHelper decides whether the reward button shows and how much gold a watched video
 * grants, and Dispose removes what Init subscribed.
 */
using UnityEngine;
using ELROREL.Core;
using ELROREL.Core.Manager;
using ELROREL.Core.Tool;
using Assets.Game.Scripts.Data;
using System;
using Assets.Game.Scripts.GameMode;

namespace Assets.Game.Scripts.UI
{
    [AddComponentMenu("Game/UI/UIStart")]
    public class UIStart : UIBase
    {

        /// <summary>
        /// Set only through Reset(PlayerObject); while it is null, neither Reset nor Update moves
        /// trans_Arrow.
        /// </summary>
        [HideInInspector]
        public PlayerObject player;

        public Transform trans_Arrow;

        public UIPlayTween playTween;
        /// <summary>
        /// Set by closeUIStartAndPlayTween and run at most once by onUIPlayTweenFinishedHandler;
        /// Reset clears it, so the opening tween's finish runs nothing.
        /// </summary>
        public Action playTweenFinishedCallback;
        public UISprite spr_Logo;
        public UILabel lab_Gold;
        public UILabel lab_Settings;
        public UILabel lab_Select;
        public UILabel lab_Ranking;
        public UILabel lab_Battle;
        public UILabel lab_Play;
        public UILabel lab_Levels;
        public UILabel lab_Rewards;
        public GameObject but_SelectCar;
        public GameObject but_RankingList;
        public GameObject but_Sets;
        public GameObject but_Multiplayer;
        public GameObject but_Play;
        public GameObject but_PlusGold;
        public GameObject but_Levels;
        public GameObject but_Rewards;
        public GameObject con_Rewards;
        public UIPlayTween play_Rewards;

        public GameObject eff_SelectCar;

        public GameObject guid_Arrow;
        public GameObject guid_Arrow_SelectCar;


        /// <summary>
        /// Must run before Reset. It makes both tweens restart from the beginning on each Play and
        /// hooks the finish handler that drives every screen change. Each subscription here has a
        /// matching removal in Dispose, so buttons must be added or removed in both places.
        /// </summary>
        public override void Init()
        {
            this.playTween.resetOnPlay = true;
            this.playTween.onFinished.Add(new EventDelegate(this.onUIPlayTweenFinishedHandler));
            play_Rewards.resetOnPlay = true;
            UIEventListener.Get(this.but_SelectCar).onPress += this.onSelectCarButtonPressHandler;
            UIEventListener.Get(this.but_RankingList).onPress += this.onRankingListButtonPressHandler;
            UIEventListener.Get(this.but_Sets).onPress += this.onSetsButtonPressHandler;
            UIEventListener.Get(this.but_Multiplayer).onPress += this.onMultiplayerButtonPressHandler;
            UIEventListener.Get(this.but_Play).onPress += this.onPlayButtonPressHandler;
            UIEventListener.Get(this.but_PlusGold).onPress += this.onPlusGoldButtonPressHandler;
            UIEventListener.Get(this.but_Levels).onPress += this.onLevelsButtonPressHandler;
            UIEventListener.Get(this.but_Rewards).onPress += this.onRewardsButtonPressHandler;
        }

        public override void Reset()
        {
            // Cleared before group 101 plays, so that tween's finish does not replay a screen
            // change left over from an earlier close.
            playTweenFinishedCallback = null;
            this.playTween.tweenGroup = 101;
            this.playTween.Play(true);
            // A language value of 2 picks the Chinese logo and any other value the English one;
            // MakePixelPerfect then resizes the sprite to the new image.
            this.spr_Logo.spriteName = GameLocalDataHelper.Instance.data.language == 2 ? "logo-chinese" : "logo-english";
            this.spr_Logo.MakePixelPerfect();

            lab_Settings.text = LanguageHelper.Instance.GetString("SETTINGS");
            lab_Select.text = LanguageHelper.Instance.GetString("GARAGE");
            lab_Ranking.text = LanguageHelper.Instance.GetString("RANKING");
            lab_Battle.text = LanguageHelper.Instance.GetString("BATTLE");
            lab_Play.text = LanguageHelper.Instance.GetString("CLASSIC");
            lab_Levels.text = LanguageHelper.Instance.GetString("LEVELS");
            lab_Rewards.text = LanguageHelper.Instance.GetString("REWARDS");

            // The garage glow needs no selected car (-1) and more than one owned car. For example,
            // selectCarID -1 with two owned cars shows it, while with one owned car it stays
            // hidden.
            eff_SelectCar.SetActive(GameLocalDataHelper.Instance.data.selectCarID == -1 && GameLocalDataHelper.Instance.data.ownedCarIDs.Count > 1);

            // The Play hint stays while guid is below 1, and pressing Play raises it to 1. The
            // garage hint shows only when guid is exactly ENTER.
            guid_Arrow.SetActive(GameLocalDataHelper.Instance.data.guid < 1);
            guid_Arrow_SelectCar.SetActive(GameLocalDataHelper.Instance.data.guid == GameGuideState.ENTER);

            if (player != null)
            {
                this.trans_Arrow.position = UIManager.WorldPositionToUIPosition(this.player.controller.myTransform.position, BaseGameMode.MainCamera);
            }

            onUpdateShowGoldHandler();

            // Hides the reward button first. The ads helper later calls setRewardsButtonActive,
            // and the button reappears only if that call passes a value above 0.
            setRewardsButtonActive(0);
            RaldaZoAdsHelper.Instance.CheckIsShowAdButton(1001, setRewardsButtonActive);

            // The interstitial is requested only after at least one game has been played, so a
            // first start with games at 0 skips it.
            if (GameLocalDataHelper.Instance.data.games > 0)
            {
                RaldaZoAdsHelper.Instance.ShowInterstirialAd(1002);
            }
        }

        public void Reset(PlayerObject player)
        {
            this.player = player;
            Reset();
        }

        /// <summary>
        /// Each frame projects the player's world position through the main camera into UI space
        /// for the arrow. Escape calls the ads helper's Quit.
        /// </summary>
        void Update()
        {
            if (player != null)
            {
                this.trans_Arrow.position = UIManager.WorldPositionToUIPosition(this.player.controller.myTransform.position, BaseGameMode.MainCamera);
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                RaldaZoAdsHelper.Instance.Quit();
            }
        }

        /// <summary>
        /// status is both the flag and the amount: 0 or less hides the container. A positive value
        /// such as 50 shows it, sets the label to "+50" followed by the localized GOLD text and
        /// starts the reward tween. The label and tween are touched only when con_Rewards and
        /// play_Rewards are both assigned.
        /// </summary>
        void setRewardsButtonActive(int status)
        {
            var isActive = status > 0;
            if (con_Rewards != null)
            {
                con_Rewards.SetActive(isActive);
            }
            if (isActive && con_Rewards != null && play_Rewards != null)
            {
                lab_Rewards.text = "+" + status + LanguageHelper.Instance.GetString("GOLD");
                play_Rewards.Play(true);
            }
        }

        void onUpdateShowGoldHandler()
        {
            lab_Gold.text = GameLocalDataHelper.Instance.data.gold.ToString();
        }

        /// <summary>
        /// Group 102 is the closing tween. The stored callback runs when it finishes, and a second
        /// call before then replaces the earlier callback.
        /// </summary>
        void closeUIStartAndPlayTween(Action callback)
        {
            playTweenFinishedCallback = callback;
            this.playTween.tweenGroup = 102;
            this.playTween.Play(true);
        }

        /// <summary>
        /// Runs the pending callback once and then clears it, so a later finish event does not
        /// repeat the screen change.
        /// </summary>
        void onUIPlayTweenFinishedHandler()
        {
            if (playTweenFinishedCallback != null)
            {
                playTweenFinishedCallback();
                playTweenFinishedCallback = null;
            }
        }

        /// <summary>
        /// Press handlers act when state is false, that is, on release. This one opens the garage
        /// after the closing tween.
        /// </summary>
        void onSelectCarButtonPressHandler(GameObject go, bool state)
        {
            if (state == false)
            {
                closeUIStartAndPlayTween(() =>
                {
                    Global.GetUIManager.CloseUI(myGameObject);
                    Global.GetUIManager.OpenUI("UISelectCar").GetComponent<UISelectCar>().Reset();
                });
            }
        }

        void onRankingListButtonPressHandler(GameObject go, bool state)
        {
            if (state == false)
            {
                SocialHelper.Instance.ShowLeaderBoard();
            }
        }

        void onSetsButtonPressHandler(GameObject go, bool state)
        {
            if (state == false)
            {
                closeUIStartAndPlayTween(() =>
                {
                    Global.GetUIManager.CloseUI(myGameObject);
                    Global.GetUIManager.OpenUI("UISettings").GetComponent<UISettings>().Reset();
                });
            }
        }

        /// <summary>
        /// Chains the closing tween and the scene-switch animation; only after both end does it
        /// close this UI and load the lobby scene.
        /// </summary>
        void onMultiplayerButtonPressHandler(GameObject go, bool state)
        {
            if (state == false)
            {
                closeUIStartAndPlayTween(() =>
                {
                    Global.GetUIManager.SwitchScene().Play(0, ()=> {
                        Global.GetUIManager.CloseUI(myGameObject);
                        LoadHelper.LoadScene("tnet-lobby");
                    });
                });
            }
        }

        /// <summary>
        /// Raises guid only when it is below 1, so a guide state already at 1 or higher is kept.
        /// Classic mode then opens after the closing tween.
        /// </summary>
        void onPlayButtonPressHandler(GameObject go, bool state)
        {
            if (state == false)
            {
                if (GameLocalDataHelper.Instance.data.guid < 1)
                {
                    GameLocalDataHelper.Instance.data.guid = 1;
                }
                closeUIStartAndPlayTween(() =>
                {
                    Global.GetUIManager.CloseUI(myGameObject);
                    Global.GetUIManager.OpenUI<UIClassicMode>("UIClassicMode").Reset();
                });
            }
        }

        /// <summary>
        /// The gold shop opens on top of the start menu, which stays open.
        /// </summary>
        void onPlusGoldButtonPressHandler(GameObject go, bool state)
        {
            if (state == false)
            {
                Global.GetUIManager.OpenUI<UIShop>("UIShop").SwitchUI(UIShopOpenType.Gold);
            }
        }

        void onLevelsButtonPressHandler(GameObject go, bool state)
        {
            if (state == false)
            {
                Global.GetUIManager.Tips(LanguageHelper.Instance.GetString("Open soon"));
            }
        }

        /// <summary>
        /// Hides the reward button before requesting the video. On success, the parsed gold goes to
        /// a gold box, which reopens and resets the start menu when it closes, and the amount is
        /// reported to statistics. On failure, the button state is checked again and the error is
        /// shown in an alert.
        /// </summary>
        void onRewardsButtonPressHandler(GameObject go, bool state)
        {
            if (state == false)
            {
                setRewardsButtonActive(0);
                RaldaZoAdsHelper.Instance.ShowVideoAd(1001, (result, error, rewards) =>
                {
                    if (result)
                    {
                        int gold = 0;
                        // If rewards is not a number, TryParse leaves gold at 0 and a 0-gold box
                        // still opens.
                        int.TryParse(rewards, out gold);
                        
                        Global.GetUIManager.CloseUI(myGameObject);
                        Global.GetUIManager.OpenUI<UIGoldBox>("UIGoldBox").Reset(gold, () =>
                        {
                            Global.GetUIManager.OpenUI<UIStart>("UIStart").Reset();
                        });
                        RaldaZoAdsHelper.Instance.StatisticsGoldAdd(gold);
                    }
                    else
                    {
                        RaldaZoAdsHelper.Instance.CheckIsShowAdButton(1001, setRewardsButtonActive);
                        Global.GetUIManager.Alert().Show(error);
                    }
                });
            }
        }

        /// <summary>
        /// Undoes Init. Clear drops every finish delegate on playTween, not only this class's.
        /// </summary>
        public override void Dispose()
        {
            this.playTween.onFinished.Clear();
            UIEventListener.Get(this.but_SelectCar).onPress -= this.onSelectCarButtonPressHandler;
            UIEventListener.Get(this.but_RankingList).onPress -= this.onRankingListButtonPressHandler;
            UIEventListener.Get(this.but_Sets).onPress -= this.onSetsButtonPressHandler;
            UIEventListener.Get(this.but_Multiplayer).onPress -= this.onMultiplayerButtonPressHandler;
            UIEventListener.Get(this.but_Play).onPress -= this.onPlayButtonPressHandler;
            UIEventListener.Get(this.but_PlusGold).onPress -= this.onPlusGoldButtonPressHandler;
            UIEventListener.Get(this.but_Levels).onPress -= this.onLevelsButtonPressHandler;
            UIEventListener.Get(this.but_Rewards).onPress -= this.onRewardsButtonPressHandler;
        }
    }
}
