/*
 * Tests of the game's rules. Pure helpers such as gold text, buff template text and table rows are
 * called directly. Stateful code first gets a clean in-process scene from LiveScene's Fresh, is
 * driven frame by frame with Run or Until, and is then checked through positions, sort orders,
 * logged events and saved values. Process-wide settings that a test changes, such as the culture
 * and the ad result variable, are restored in finally blocks so later tests start from defaults.
 */
using System;
using System.Collections.Generic;
using LocalModels;
using UnityEngine;
using Xunit;
using static LiveScene;

// The rules the jobs rest on, each run through the game's own calls.
public class RuleTests
{
    /// <summary>
    /// Past 999 the text keeps three significant digits: 1234 gives 1.23K, 12345 gives 12.3K and
    /// 123456 gives 123K, and a million moves to the M unit.
    /// </summary>
    [Theory]
    [InlineData(999, "999")]
    [InlineData(1234, "1.23K")]
    [InlineData(12345, "12.3K")]
    [InlineData(123456, "123K")]
    [InlineData(1234567, "1.23M")]
    public void GoldToString_UnitSteps(double gold, string text) => Assert.Equal(text, gold.GoldToString());

    [Fact]
    public void BuffTemp_LayoutBothWays()
    {
        // Dot decimals, read and written, whatever the device's culture.
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // de-DE uses a comma as the decimal mark, so any parse or format that followed the current
        // culture would not produce 1.5 or the same buff text.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            Assert.Equal(1.5, "1.5".ToDouble());
            // The fields are id, name, type, execute type, covered ids joined by '-', delay,
            // duration, interval and value; type 0 reads as Repel and execute type 2 as Duration.
            var t = new BuffTemp("2,RepelStrong,0,2,1-3,0.25,0.5,0.1,4");
            Assert.Equal((2, "RepelStrong", BuffType.Repel, BuffExecuteType.Duration, 0.25f, 0.5f, 0.1f, 4f), (t.tempID, t.buffName, t.buffType, t.buffExecuteType, t.delay, t.duration, t.interval, t.buffValue));
            Assert.Equal(new[] { 1, 3 }, t.listCoverBuff);
            // GetData must write back exactly the text it was built from.
            Assert.Equal("2,RepelStrong,0,2,1-3,0.25,0.5,0.1,4", t.GetData());
            // SetData replaces the earlier covered list rather than adding to it, and an empty
            // covered field gives an empty list.
            t.SetData("5,Slow,5,1,,1,0,2,0.5");
            Assert.Empty(t.listCoverBuff);
            Assert.Equal("5,Slow,5,1,,1,0,2,0.5", t.GetData());
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ActorBuff_CoverAndDuplicate()
    {
        Fresh();
        Buffs();
        // Buff ids made at once are all different.
        var ids = new HashSet<long>();
        // All 1000 ids are made within one frame, so any collision would leave the set short of
        // 1000.
        for (int i = 0; i < 1000; i++) ids.Add(BuffManager.getInstance.CreateBuffDataId());
        Assert.Equal(1000, ids.Count);
        // A template already on the actor is not added twice: removing the first leaves none.
        var dup = new GameObject("Dup").AddComponent<ActorBuff>();
        var first = new BuffData(dup, 1);
        dup.AddBuff(first);
        dup.AddBuff(new BuffData(dup, 1));
        // If the duplicate had been kept, one copy would survive this removal and go on moving
        // Dup, which the position check below would catch.
        dup.RemoveBuff(first.Id);
        // Template 2 covers 1: adding it drops the 1; removing the 2 leaves none.
        var cover = new GameObject("Cover").AddComponent<ActorBuff>();
        cover.AddBuff(new BuffData(cover, 1));
        var strong = new BuffData(cover, 2);
        cover.AddBuff(strong);
        // If the template 1 buff had survived being covered, it would still be moving Cover.
        cover.RemoveBuff(strong.Id);
        // Control: buffs left on a carrier do move it.
        var both = new GameObject("Both").AddComponent<ActorBuff>();
        both.AddBuff(new BuffData(both, 2));
        both.AddBuff(new BuffData(both, 1));
        // This steps twenty frames of 0.05 s, after which only Both should have moved, toward
        // negative x.
        Run(1f);
        Assert.Equal((0f, 0f), (dup.transform.position.x, cover.transform.position.x));
        Assert.True(both.transform.position.x < 0);
    }

    [Fact]
    public void PlayerInfo_CostLevelUp()
    {
        Fresh();
        var p = PlayerInfo.getInstance;
        p.Init();
        // 19 is one short of level 1's requirement of 20, so the level stays at 1.
        p.Cost(ItemType.Exp, 19);
        Assert.Equal((1, 19.0), (p.CurrLevel, p.CurrExp));
        // The flag is static, so it is cleared here to prove that the next Cost is what sets it.
        PlayerInfo.PlayerIsLevelUp = false;
        // Level 1 needs 20: the rest carries into level 2.
        p.Cost(ItemType.Exp, 25);
        // 19 + 25 = 44 gained in total; 44 - 20 = 24 carries over into level 2.
        Assert.Equal((2, 24.0, true), (p.CurrLevel, p.CurrExp, PlayerInfo.PlayerIsLevelUp));
        // A second Init reloads the saved state, so the level and the experience persist, and the
        // Exp item reports the 44 gained overall.
        p.Init();
        Assert.Equal((2, 24.0, 44.0), (p.CurrLevel, p.CurrExp, p.GetItemType(ItemType.Exp)));
    }

    [Fact]
    public void UIManager_Layering()
    {
        Fresh();
        int a = UI.Open<SettingUI>().Canvas.sortingOrder;
        int b = UI.Open<ReStartUI>().Canvas.sortingOrder;
        Assert.Equal(a + 50, b);
        // Opening a view that is already open keeps its order instead of raising it again.
        Assert.Equal(b, UI.Open<ReStartUI>().Canvas.sortingOrder);
        // LoadSceneUI always takes the fixed order 9999, whatever is already open.
        Assert.Equal(9999, UI.Open<LoadSceneUI>().Canvas.sortingOrder);
        // A screen opened under a top-layer view stays beneath it.
        Assert.Equal(b + 50, UI.Open<SettingUI>().Canvas.sortingOrder);
        // Closing the top-layer view leaves SettingUI's order unchanged.
        UI.Close<LoadSceneUI>();
        Assert.Equal(b + 50, UI.Open<SettingUI>().Canvas.sortingOrder);
    }

    [Fact]
    public void GameManager_InsertVideoRanges()
    {
        Fresh();
        var shown = new List<int>();
        for (int game = 1; game <= 15; game++)
        {
            // Each pass counts one finished game, clears the log, asks for an insert video and
            // records the game if the click event was logged.
            GameManager.Instance.ChangeState(GameState.End);
            TakeLog();
            GameManager.Instance.ShowInsertVideo();
            if (TakeLog().Contains("event InsertVideo_Click")) shown.Add(game);
        }
        // None before InsertOpenNum (3) games, then every 2nd game up to 10, every 3rd after.
        Assert.Equal(new[] { 3, 5, 7, 9, 12, 15 }, shown);
    }

    [Fact]
    public void PopupQueue_OneAtATime()
    {
        Fresh();
        var calls = new List<string>();
        // Both popups are queued, but only A is displayed until it is confirmed; B then reuses the
        // same view, and num is shown with an X prefix.
        PopupBoxManager.Show(new PopupBoxData { PopupBoxType = PopupBoxType.Yes, iconName = "U_zhujiemian_019", title = "A", num = 3, btnYesEvent = () => calls.Add("A") });
        PopupBoxManager.Show(new PopupBoxData { PopupBoxType = PopupBoxType.Yes, iconName = "U_zhujiemian_019", title = "B", num = 5, btnYesEvent = () => calls.Add("B") });
        var box = UI.GetView<PopupBoxYesUI>();
        Assert.Equal(("A", "X3"), (Text(box, "lblTitle"), Text(box, "lblNum")));
        Click(box, "btnYes");
        Assert.Equal(new[] { "A" }, calls);
        Assert.True(Shown(box), "the queued popup is not shown");
        Assert.Equal(("B", "X5"), (Text(box, "lblTitle"), Text(box, "lblNum")));
        Click(box, "btnYes");
        Assert.Equal(new[] { "A", "B" }, calls);
        Assert.False(Shown(box));
    }

    [Fact]
    public void TableRow_ReadInColumnOrder()
    {
        var row = new LocalModelManager().GetMapData_ItemModelInstance().GetElementById(3);
        // The tuple follows the table's column order, so a shifted column would break the match.
        Assert.Equal((3, 200f, 300f, "1:40,2:35,3:25", 30f, "0,0,0", "8,13"), (row.ID, row.MinDistance, row.MaxDistance, row.ObsRandom, row.Density, row.BoxPosition, row.GoldenTotal));
    }

    [Fact]
    public void NormalReturn_EndsAtStart()
    {
        Fresh();
        PlayerPrefsTools.SetData("IsGuideComplete", true);
        // With this map the untouched ball stays under the break cap and takes the normal return.
        UnityEngine.Random.InitState(2);
        Game();
        var player = PlayerControl.Instance;
        float start = player.Point.position.z;
        bool superBack = false;
        GameManager.Instance.ChangeState(GameState.Gameing);
        // First waits up to 30 s for the ball to turn back, then up to 60 s for the return to
        // finish, checking every frame for SuperBack.
        Assert.True(Until(() => player.ActorState == ActorState.Back, 30));
        Assert.True(Until(() => { superBack |= player.ActorState == ActorState.SuperBack; return player.ActorState == ActorState.Run; }, 60));
        Assert.False(superBack, "the run ended in the forced return");
        Assert.Equal(start, player.Point.position.z, 0.001);
        Assert.DoesNotContain("Exception", TakeLog());
    }

    [Fact]
    public void ClippedSection_OneObstacleACell()
    {
        Fresh();
        // The saves are written before Game, so they are read when the game starts.
        PlayerPrefsTools.SetData("IsGuideComplete", true);
        // Distance 150 unlocks half of the 100-200 section.
        PlayerPrefsTools.SetData("PlayerSkillLevelKeyDistance", 2);
        Game();
        GameManager.Instance.ChangeState(GameState.Gameing);
        Transform parent = MapControl.Instance.ObsParent;
        // After more than 30 obstacles exist, every pair is compared; two obstacles closer than
        // 0.5 in both x and z count as one cell.
        Assert.True(Until(() => parent.childCount > 30));
        var at = new List<Vector3>();
        foreach (Transform obs in parent) at.Add(obs.localPosition);
        for (int i = 0; i < at.Count; i++)
            for (int j = i + 1; j < at.Count; j++)
                Assert.False(Math.Abs(at[i].x - at[j].x) < 0.5f && Math.Abs(at[i].z - at[j].z) < 0.5f, "two obstacles in one cell at " + at[i]);
    }

    [Fact]
    public void FailedAd_PaysNothing()
    {
        Fresh();
        PlayerInfo.getInstance.Init();
        var view = UI.Open<GetGoldUI>();
        // Result 1 makes the ad fail; the variable is unset afterwards so later tests get the
        // default.
        Environment.SetEnvironmentVariable("UNITY_AD_RESULT", "1");
        try
        {
            Click(view, "btnVideo");
            Run(0.5f);
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_AD_RESULT", null);
        }
        Assert.Contains("event AddGold_Fail", TakeLog());
        Assert.Equal(0, PlayerInfo.getInstance.GetItemType(ItemType.Gold));
        // A failed ad pays out no gold and leaves the gold screen open.
        Assert.True(Shown(view));
    }
}
