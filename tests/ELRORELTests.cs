using System;
using System.IO;
using System.Linq;
using ELROREL.Component;
using ELROREL.Core;
using ELROREL.Core.Data;
using ELROREL.Core.Manager;
using ELROREL.UI;
using TNet;
using UnityEngine;
using Xunit;

public class ELRORELTests : EngineTest
{
    [Fact]
    public void TimeManagerTicksTimersOnUnscaledTime()
    {
        TimerManager timers = TimeManager.Instance.timerManager;
        Assert.Same(Global.ManagerObject, TimeManager.Instance.gameObject);
        int once = 0, thrice = 0, endless = 0;
        Action<Timer> both = t => { };
        timers.Regist(t => once++, 1f);
        timers.Regist(t => thrice++, 0.5f, 3);
        Timer forever = timers.Regist(t => endless++, 1f, -1);
        timers.Regist(both, 9f); timers.Regist(both, 9f, 2);
        Time.timeScale = 0f;
        EngineHost.Run(2.5f);
        // With timeScale 0 only unscaled time moves. In 2.5 s the one-shot fires at 1 s, the 0.5 s
        // timer uses up its 3 runs and the endless one fires at 1 s and 2 s, which leaves it and
        // the two 9 s timers.
        Assert.Equal((1, 3, 2, 3), (once, thrice, endless, timers.count)); // finished ones dropped
        timers.Pause();
        EngineHost.Run(2f);
        timers.Play();
        // The paused 2 s don't count, so 2.5 s plus 1.1 s gives the endless timer its third fire
        // at 3 s.
        EngineHost.Run(1.1f);
        Assert.Equal(3, endless);
        // Removing by callback drops both timers registered with both: the count goes from 3 to 1,
        // then to 0 once forever is removed.
        timers.Remove(both);
        timers.Remove(forever);
        Assert.Equal(0, timers.count);
    }

    [Fact]
    public void LifeTimerDestroysItsObjectAfterTime()
    {
        GameObject go = new GameObject("life");
        go.SetActive(false);
        go.AddComponent<LifeTimer>().time = 2f;
        // The timer is expected to run out between 1.9 s and 2.1 s after the object is activated.
        go.SetActive(true);
        EngineHost.Run(1.9f);
        Assert.True(go != null);
        EngineHost.Run(0.2f);
        Assert.True(go == null);
    }

    [Fact]
    public void SaveDataSurvivesReload()
    {
        LocalSaveData.SaveData("{\"gold\":5}");
        Assert.Equal("{\"gold\":5}", LocalSaveData.GetData());
        // Restart keeps the saved-data file, so the value has to be read back from that file.
        Restart();
        Assert.Equal("{\"gold\":5}", LocalSaveData.GetData());
    }

    [Fact]
    public void AssetCountsReferences()
    {
        TextAsset text = new TextAsset("x");
        Asset asset = new Asset("Config/x", text);
        asset.IncreaseRC(); asset.IncreaseRC(); asset.ReduceRC();
        Assert.Equal(1, asset.rc);
        Assert.Same(text, asset.GetObject<TextAsset>());
        Assert.Null(asset.GetObject<GameObject>());
    }

    [Fact]
    public void UIWidgetsWork()
    {
        UIManager ui = Global.GetUIManager;
        MyMenu menu = ui.OpenUI<MyMenu>("MyMenu");
        MyMenuItem item = new GameObject("item").AddComponent<MyMenuItem>();
        MyMenuItem chosen = null;
        menu.onClickItem = i => chosen = i;
        UICamera.Press(item.gameObject);
        Assert.Null(chosen);
        item.parent = menu;
        UICamera.Press(item.gameObject);
        Assert.Same(item, chosen);
        Assert.False(menu.gameObject.activeSelf);

        MyPressSound sound = item.gameObject.AddComponent<MyPressSound>();
        sound.pressDownSound = "down"; sound.pressUpSound = "up";
        UICamera.Press(item.gameObject);
        Assert.Contains("Sound/up", Log.Substring(Log.IndexOf("Sound/down")));

        MyStayTips stay = ui.OpenUI<MyStayTips>("MyStayTips");
        stay.Show("stay");
        Assert.Equal("stay", stay.label.text);
        stay.Hide();
        Assert.False(stay.gameObject.activeSelf);

        int calls = 0;
        MySwitchScene sw = ui.SwitchScene();
        Assert.False(sw.gameObject.activeSelf);
        // Play(0) shows the screen without calling back at once. Play(1) hides it within a second,
        // and Play(1) on the hidden screen then calls back at once.
        sw.Play(0, () => calls++);
        Assert.Equal((true, 0), (sw.gameObject.activeSelf, calls));
        EngineHost.Run(1f);
        sw.Play(0, () => calls++);
        Assert.Equal(2, calls);
        sw.Play(1, () => calls++);
        EngineHost.Run(1f);
        Assert.Equal((false, 3), (sw.gameObject.activeSelf, calls));
        sw.Play(1, () => calls++);
        Assert.Equal(4, calls);
        Assert.Same(sw, ui.SwitchScene());

        MyAlert alert = ui.Alert();
        // The callback records -1 if the alert is still active, so the expected 5 proves the alert
        // is hidden before its callback runs.
        alert.Show("oops", () => calls = alert.gameObject.activeSelf ? -1 : 5);
        Assert.Equal("oops", alert.label.text);
        UICamera.Press(alert.but_Close);
        Assert.Equal(5, calls);

        ui.Tips("hint");
        MyTips tips = EngineHost.Objects.Select(o => o.GetComponent<MyTips>()).Single(t => t != null);
        Assert.Equal("hint", tips.label.text);
        EngineHost.Run(1f);
        Assert.True(tips == null);

        ZoomUI zoom = ui.OpenUI<ZoomUI>("ZoomUI");
        zoom.container.width = 640; zoom.container.height = 360;
        zoom.contentWidth = 1280; zoom.contentHeight = 720;
        EngineHost.Frame();
        // Content of 1280 x 720 in a 640 x 360 container gives 640/1280 = 360/720 = 0.5 as the
        // scale after one frame.
        Assert.Equal(0.5f, zoom.transform.localScale.x);
    }

    [Fact]
    public void TNetArraysRoundTrip()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        writer.WriteArray(7, "car", 1.5f);
        writer.WriteArray(true);
        stream.Position = 0;
        BinaryReader reader = new BinaryReader(stream);
        Assert.Equal(new object[] { 7, "car", 1.5f }, reader.ReadArray());
        Assert.Equal(new object[] { "me", true }, reader.ReadArray("me"));
        Assert.Equal(new object[] { "me", 1, 2 }, BinaryExtensions.CombineArrays("me", 1, 2));
        // A count of -1, and a count of 100 with no items after it, must both end in IOException.
        foreach (int count in new[] { -1, 100 })
        {
            stream.SetLength(0);
            Serialization.WriteInt(writer, count);
            stream.Position = 0;
            Assert.Throws<IOException>(() => reader.ReadArray());
        }
    }

    [Fact]
    public void TimerCountsAndPauseRules()
    {
        TimerManager timers = new TimerManager();
        System.Collections.Generic.List<int> seen = new System.Collections.Generic.List<int>();
        Timer counted = timers.Regist(t => seen.Add(t.times), 1f, 2);
        int fired = 0;
        Timer endless = timers.Regist(t => fired++, 1f, -1);
        for (int i = 0; i < 7; i++) timers.Update(0.3f); // overshoot dropped: fires at 1.2 and 2.4
        // Seven steps of 0.3 s reach 2.1 s, so the counted timer has fired once. The t.times read
        // in its callback is the runs left: 1, then 0.
        Assert.Equal(new[] { 1 }, seen);
        timers.Update(0.3f);
        Assert.Equal(new[] { 1, 0 }, seen);
        Assert.Equal(2, timers.count); // Stop comes one Update later
        timers.Update(0f);
        Assert.Equal((1, -1), (timers.count, endless.times));
        timers.Pause();
        timers.Update(5f);
        timers.Play();
        timers.Update(0.5f);
        Assert.Equal(2, fired); // no time passes while paused
        timers.Update(0.5f);
        // Had the paused 5 s counted, fired would already be past 2; here the 1 s interval
        // completes only with the second 0.5 s.
        Assert.Equal(3, fired);
        int before = 0, after = 0; // a callback clearing the list: removed timers don't tick
        timers.Regist(t => after++, 1f, -1);
        timers.Regist(t => timers.RemoveAll(), 1f);
        timers.Regist(t => before++, 1f, -1);
        timers.Update(1f);
        // before, registered last, fires, and after, registered first, does not. So the timers are
        // walked from the newest back, and those removed by the clearing callback don't tick.
        Assert.Equal((1, 0, 0), (before, after, timers.count));
    }

    [Fact]
    public void UIManagerBufferReusesClosedAndForgetsCleared()
    {
        UIManager ui = Global.GetUIManager;
        GameObject first = ui.OpenUI("MyStayTips");
        Assert.Same(Global.ManagerObject.transform, first.transform.parent);
        ui.CloseUI(first);
        Assert.False(first.activeSelf);
        Assert.Same(first, ui.OpenUI("MyStayTips"));
        Assert.True(first.activeSelf);
        ui.CloseUIAndClearUIBuffer(first);
        // The cleared screen is gone after one frame, and the next open builds a new object.
        EngineHost.Frame();
        Assert.True(first == null);
        Assert.NotSame(first, ui.OpenUI("MyStayTips"));
    }
}
