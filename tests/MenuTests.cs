using System.Linq;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.GameMode;
using Assets.Game.Scripts.Platform;
using Assets.Game.Scripts.UI;
using ELROREL.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : EngineTest
{
    /// <summary>
    /// Read anew on every use, so after Restart it follows whatever instance the helper then holds.
    /// </summary>
    static GameLocalData Data { get { return GameLocalDataHelper.Instance.data; } }

    static T Open<T>(string name) where T : Component { return Global.GetUIManager.OpenUI<T>(name); }

    static T Find<T>() where T : Component
    {
        // Only active objects count, and the last match in EngineHost.Objects order is taken, so
        // when several active screens carry T, the one latest in that order wins.
        return EngineHost.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).LastOrDefault(c => c != null);
    }

    static bool Label(string text)
    {
        return EngineHost.Objects.Any(o => o.activeInHierarchy && o.GetComponents<UILabel>().Any(l => l.text == text));
    }

    /// <summary>
    /// The 0.2 s run lets transitions and delayed handlers finish before the next assertion.
    /// </summary>
    static void Press(GameObject go) { UICamera.Press(go); EngineHost.Run(0.2f); }

    static UIStart StartMenu() { UIStart s = Open<UIStart>("UIStart"); s.Reset(); EngineHost.Frame(); return s; }

    /// <summary>The program's start, as the host runs it: the start scene's menu.</summary>
    static UIStart Started() { Example.Scenes.Start(); EngineHost.Run(0.2f); return Find<UIStart>(); }

    static string Scene { get { return SceneManager.GetActiveScene().name; } }

    [Fact]
    public void StartMenuLeadsToEveryScreen()
    {
        // Language 2 selects the Chinese texts, and guid 3 expects the select-car arrow to show
        // instead of the first arrow.
        Data.language = 2; Data.gold = 70; Data.guid = 3;
        UIStart start = StartMenu();
        Assert.Equal(("设置", "70", false, true), (start.lab_Settings.text, start.lab_Gold.text, start.guid_Arrow.activeSelf, start.guid_Arrow_SelectCar.activeSelf));
        Data.language = 1; Data.guid = 0;
        Press(start.but_RankingList);
        Assert.Contains("nobody is signed in", Log);
        UICamera.Press(start.but_Levels); // the tip is gone once its tween ends
        Assert.True(Label("Open soon"));
        Press(start.but_PlusGold);
        Assert.True(Find<UIShop>().panel_Gold.activeSelf);
        Press(start.but_Rewards);
        Assert.True(Label("No video ad available"));
        // Once an ad is offered, Reset shows the 50 gold reward on the button label.
        RaldaZoAdsHelper.Instance.OfferRewardedVideo(50);
        start.Reset();
        Assert.Equal("+50GOLD", start.lab_Rewards.text);
        Press(start.but_Rewards);
        Press(Find<UIGoldBox>().but_Close);
        // The 70 gold set at the start plus the 50 reward gives 120, both on the label and in
        // Data.
        Assert.Equal(("120", 120), (Find<UIStart>().lab_Gold.text, Data.gold));
        Press(start.but_SelectCar);
        Assert.NotNull(Find<UISelectCar>());
        Press(StartMenu().but_Sets);
        Assert.NotNull(Find<UISettings>());
        Press(StartMenu().but_Play);
        Assert.Equal(1, Data.guid);
        Assert.NotNull(Find<UIClassicMode>());
        Press(StartMenu().but_Multiplayer);
        Assert.Equal("tnet-lobby", Scene);
        Assert.True(Global.GetUIManager.SwitchScene().myGameObject.activeSelf);
        StartMenu();
        // The key press takes effect on the next frame and sets the host's quit flag.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frame();
        Assert.True(EngineHost.quit);
    }

    [Fact]
    public void TitleShowsModeThenClosesAndCallsBack()
    {
        BaseGameMode.SelectGameModeType = GameModeType.OccupyMode;
        UITitle title = Open<UITitle>("UITitle");
        bool called = false;
        title.Play(() => called = true);
        Assert.Equal("OCCUPY MODE", title.lab_Title.text);
        EngineHost.Run(0.1f);
        Assert.True(called && title == null);
    }

    [Fact]
    public void GarageBrowsesSelectsAndExchanges()
    {
        Data.debris = 100; Data.ownedCarIDs.Add(2);
        Press(Started().but_SelectCar);
        UISelectCar garage = Find<UISelectCar>();
        Assert.Equal(("RANDOM", "2/5"), (garage.lab_CarName.text, garage.lab_Tips.text));
        // drag(n) makes |n| drags on the active ScrollView3D, each moving x by -n, so the sign of
        // n sets the direction.
        System.Action<int> drag = n => { for (int i = 0; i < System.Math.Abs(n); i++) UICamera.Drag(Find<ScrollView3D>().myGameObject, new Vector2(-n, 0)); };
        drag(2);
        Assert.Equal(("BUGGY", "30", true, true, true, false), (garage.lab_CarName.text, garage.lab_Exchange.text, garage.spr_Lock.activeSelf, garage.but_Exchange.activeSelf, garage.go_StarLevels[0].activeSelf, garage.go_StarLevels[1].activeSelf));
        Press(garage.but_Exchange);
        // The exchange costs 30 debris: 100 becomes 70, and the new car is shown in UIGetCar.
        Assert.Equal((70, "BUGGY"), (Data.debris, Find<UIGetCar>().lab_CarName.text));
        drag(5);
        Press(garage.but_Exchange);
        Assert.True(Label("NOT ENOUGH DEBRIS"));
        drag(-2);
        garage.but_Exchange.SetActive(true); // a stale button: the handler checks again
        Press(garage.but_Exchange);
        Assert.True(Label("You already have this car"));
        drag(-3);
        garage.but_Exchange.SetActive(true);
        Press(garage.but_Exchange);
        Assert.True(Label("NOT EXIST"));
        Press(garage.but_Shop);
        Assert.True(Find<UIShop>().panel_Car.activeSelf);
        Press(garage.but_CarBox);
        Press(Find<UICarBox>().but_Close);
        garage = Find<UISelectCar>();
        Press(garage.but_Select);
        Assert.NotNull(Find<UIStart>());
        garage = Open<UISelectCar>("UISelectCar");
        garage.Reset();
        drag(3);
        Press(garage.but_Select);
        // Selecting a car loads the scene named after the selected game mode and stores car 2,
        // which survives the Restart below.
        Assert.Equal((BaseGameMode.SelectGameModeType.ToString(), 2), (Scene, Data.selectCarID));
        Restart();
        Assert.Equal(2, Data.selectCarID);
        Press(Open<UISelectCar>("UISelectCar").but_Close);
        Assert.NotNull(Find<UIStart>());
    }

    [Fact]
    public void SettingsApplyAndSurviveRestart()
    {
        UIStart start = Started();
        Assert.Equal((1f, 1), (AudioListener.volume, QualitySettings.GetQualityLevel()));
        Press(start.but_Sets);
        UISettings settings = Find<UISettings>();
        Press(settings.but_Sound);
        Press(settings.but_Shadow);
        Press(settings.but_Control);
        // One press each mutes the listener, drops quality from 1 to 0 and switches the control
        // sprite to but_control_1, which after Restart shows as controlMode 1.
        Assert.Equal((0f, 0, "but_control_1"), (AudioListener.volume, QualitySettings.GetQualityLevel(), settings.uibut_Control.normalSprite));
        Press(settings.but_Help);
        Assert.True(settings.con_Help.activeSelf);
        Press(settings.but_Close);
        Press(settings.but_About);
        Assert.True(settings.con_About.activeSelf);
        Press(settings.but_Close);
        Assert.True(settings.con_Settings.activeSelf);
        settings.pop_Language.value = "中文";
        // Choosing a language from the popup relabels the open screen at once, and the last
        // choice, Chinese, is kept across Restart.
        Assert.Equal(("声音", "帮助", "中文"), (settings.lab_Sound.text, settings.lab_Help.text, settings.lab_PopList.text));
        settings.pop_Language.value = "ENGLISH";
        Assert.Equal(("SOUND", "ENGLISH"), (settings.lab_Sound.text, settings.lab_PopList.text));
        settings.pop_Language.value = "中文";
        Press(settings.but_GiftCode);
        Assert.Equal("礼品码", Find<UIGiftCode>().lab_Title.text);
        Press(settings.but_Close);
        Restart();
        Assert.Equal("设置", Started().lab_Settings.text);
        Assert.Equal((0f, 0, 1), (AudioListener.volume, QualitySettings.GetQualityLevel(), Data.controlMode));
    }

    [Fact]
    public void ShopSellsOnlyWhenPaid()
    {
        Press(Started().but_SelectCar);
        UISelectCar garage = Find<UISelectCar>();
        Press(garage.but_Shop);
        UIShop shop = Find<UIShop>();
        UIShopCar[] cars = shop.ui_ShopCars;
        UIShopGold gold = shop.ui_ShopGolds[0];
        Assert.Equal((false, true, "GET", true), (cars[0].myUIButton.isEnabled, cars[0].gam_Get.activeSelf, cars[0].lab_Get.text, cars[1].myUIButton.isEnabled));
        Press(cars[1].myGameObject);
        Press(shop.but_SelectGoldUI);
        Press(gold.myGameObject);
        Assert.True(Label("PAYMENT NOT COMPLETED"));
        // Without payment neither purchase goes through: there is still only the starting car and
        // 0 gold.
        Assert.Equal((1, 0), (Data.ownedCarIDs.Count, Data.gold));
        StoreHelper.Instance.SetPaying(true);
        Press(gold.myGameObject);
        Press(shop.but_SelectCarUI);
        Press(cars[1].myGameObject);
        // With payment on, the gold pack brings 500 and the second car is owned, shown as 2/5 in
        // the garage and as a disabled shop button.
        Assert.Equal(("2/5", "500", false), (garage.lab_Tips.text, garage.lab_Gold.text, cars[1].myUIButton.isEnabled));
        Press(shop.but_RestorePurchase);
        Assert.Contains("no purchases to restore", Log);
        Press(shop.but_Close);
        Assert.Null(Find<UIShop>());
        Restart();
        Assert.Equal((500, 2), (Data.gold, Data.ownedCarIDs.Count));
    }

    [Fact]
    public void DefaultsWhenNothingIsSaved()
    {
        GameLocalData d = Data;
        Assert.Equal((1, -1, true, true, 0, 0), (d.language, d.selectCarID, d.isEnableListener, d.isEnableShadow, d.gold, d.guid));
        Assert.Equal(new[] { 0 }, d.ownedCarIDs);
        Assert.False(string.IsNullOrEmpty(d.nickname));
    }

    [Fact]
    public void LanguageTableGivesChineseOrTheKey()
    {
        Assert.Equal("SHOP", LanguageHelper.Instance.GetString("SHOP"));
        Data.language = 2;
        // Language 1 returns the key itself; language 2 returns the Chinese text or, for a key not
        // in the table, the key.
        Assert.Equal(("商店", "NO SUCH KEY"), (LanguageHelper.Instance.GetString("SHOP"), LanguageHelper.Instance.GetString("NO SUCH KEY")));
    }

    [Fact]
    public void RandomSelectionPicksAnOwnedCar()
    {
        Data.ownedCarIDs.Add(4);
        var picked = Enumerable.Range(0, 60).Select(i => BaseGameMode.GetSelectCarID()).Distinct().OrderBy(i => i);
        // With selectCarID left at its default of -1, 60 random picks land only on owned cars, and
        // both owned cars turn up.
        Assert.Equal(new[] { 0, 4 }, picked);
        Data.selectCarID = 5;
        // A set selectCarID is returned as it is, even though car 5 was never added to the owned
        // list.
        Assert.Equal(5, BaseGameMode.GetSelectCarID());
    }
}
