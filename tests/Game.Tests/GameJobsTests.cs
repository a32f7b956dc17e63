using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static PlayHost;

// The game's jobs 1-14 and 16 (JOBS.md), played through examples/Play as a player would.
// Expected numbers come from the tables in src/Resources/LocalData and GameConfig's defaults.
public class GameJobsTests
{
    const string Skip = "wait 1;click btnSkip;wait 1.5;";
    // One run from the main screen to the result screen (first run: the swipe ends the guide pause).
    const string OneRun = "click btnStartGame;wait 4;swipe 0;wait 14;";
    // The first run of seed 4 seen every half second: guide pause, five golden hits, bonus, tally, result.
    static readonly string FirstRunScript = Skip + "click btnStartGame;wait 1;screen;wait 2;screen;wait 1;screen;wait 2;screen;swipe 0;"
        + string.Concat(Enumerable.Repeat("wait 0.5;screen;", 28));
    static readonly string firstData = NewData();
    static readonly Lazy<string> firstRun = new Lazy<string>(() => Run(FirstRunScript + "click btnCollect;wait 1;screen", firstData));

    static int Hits(string battle)
    {
        return int.Parse(Regex.Match(battle, @"lblTriggerInfo=<size=63>(\d+)</size>").Groups[1].Value);
    }

    static double Gold(string data)
    {
        return double.Parse(Pref(data, "Item_Gold"), System.Globalization.CultureInfo.InvariantCulture);
    }

    [Fact]
    public void Job01_Launch()
    {
        // The web requests go to the tests' local server, which records their paths and answers 404.
        var requests = new List<string>();
        LiveScene.Reply = path => { lock (requests) requests.Add(path); return (404, ""); };
        const string config = "/GameConfig/raw/master/CityDestructionKing", time = "/cgi-bin/gts/time5a.pr?a=1";
        Func<bool> both = () => { lock (requests) return requests.Contains(config) && requests.Contains(time); };
        string o = Run("screen;wait 0.2;screen;wait 1;screen", hosts: "config.example=" + LiveScene.Local + ",www.hko.gov.hk=" + LiveScene.Local, until: both);

        var loading = Screens(o, "LoadSceneUI");
        Assert.Contains("lblSlider=(0%)", loading[0]);
        int fill = int.Parse(Regex.Match(loading[1], @"lblSlider=\((\d+)%\)").Groups[1].Value);
        Assert.InRange(fill, 1, 99);
        string last = o.Substring(o.LastIndexOf("> screen"));
        Assert.DoesNotContain("[LoadSceneUI]", last);
        Assert.Contains("[MainUI]", last);
        Assert.True(both(), "requests: " + string.Join(" | ", requests));
    }

    [Fact]
    public void Job02_FirstLaunchGuide()
    {
        string data = NewData();
        string o = Run("wait 1;screen;click btnSkip;screen;wait 1;screen", data);
        var main = Screens(o, "MainUI");
        Assert.Equal("[MainUI] labels: - | buttons: btnSkip | shown: -", main[0]);
        Assert.Contains("event skipguide", o);
        Assert.Equal("1", Pref(data, "IsShowGuideAnimation"));
        foreach (string label in new[] { "GroupGold/lblValue=0", "lblNowLevel=1", "lblNextLevel=2", "SkillItem1/lblSkillName=撞击次数", "SkillItem2/lblSkillName=距离", "SkillItem3/lblSkillName=离线收益" })
            Assert.Contains(label, main[1]);
        Assert.Contains("picLevelSliderValue=0%", main[1]);
        Assert.DoesNotContain("btnSkip", main[1]);
        Assert.DoesNotContain("btnStartGame", Buttons(main[1]));
        Assert.Contains("btnStartGame", Buttons(main[2]));
        // Remembered: the next start shows the full main screen at once.
        Assert.Contains("GroupGold/lblValue=0", Run("wait 1;screen", data));
        // Diamonds: the count must be shown as well.
        Assert.True(main[1].Contains("GroupDiamond/lblValue=0"), "defect: the main screen shows no diamond count (GroupDiamond/lblValue empty):\n" + main[1]);
    }

    [Fact]
    public void Job03_MainScreenSettings()
    {
        string data = NewData();
        string o = Run(Skip + "click btnSetting;screen;click btnSound;click btnVibration;screen;click btnSetting;wait 0.5;screen", data);
        var main = Screens(o, "MainUI");
        Assert.Contains("btnSound, btnVibration", Buttons(main[0]));
        Assert.Contains("SoundOn, VibrationOn", main[0]);
        Assert.Contains("SoundOff, VibrationOff", main[1]);
        Assert.DoesNotContain("btnSound", main[2]);
        // Remembered across a restart.
        string again = Run("wait 1;click btnSetting;screen", data);
        Assert.Contains("SoundOff, VibrationOff", Screens(again, "MainUI").Last());
    }

    [Fact]
    public void Job04_SkillUpgradeWithGold()
    {
        // Gold 3500 covers hits (3000) but not distance (4000); offline is at its max level 6.
        string data = NewData("IsShowGuideAnimation=1;PlayerSkillLevelKeyOffLine=6", "Item_Gold=3500");
        string o = Run("wait 1;screen;click SkillItem2/picBg;click SkillItem1/picBg;screen", data);
        var main = Screens(o, "MainUI");
        Assert.Contains("SkillItem3/lblLevelUpCost=最大等级", main[0]);
        Assert.Contains("SkillItem1/lblSkillValue=10次撞击, SkillItem1/lblLevelUpCost=$3.00K", main[0]);
        Assert.Contains("no pressable button SkillItem2/picBg", o);
        Assert.Contains("event lvlup1", o);
        Assert.Equal(500, Gold(data));
        Assert.Equal("2", Pref(data, "PlayerSkillLevelKeyTriggerTotal"));
        Assert.Contains("GroupGold/lblValue=500", main[1]);
        Assert.Contains("SkillItem1/lblSkillValue=12次撞击", main[1]);
    }

    [Fact]
    public void Job05_FreeUpgradeByVideo()
    {
        // No gold: seed 4 makes the offline item FREE.
        const string tap = Skip + "screen;click SkillItem3/picBg;wait 0.1;screen";
        string failed = Run(tap, adResult: "1");
        Assert.Contains("SkillItem3/lblLevelUpCost=FREE", Screens(failed, "MainUI")[0]);
        Assert.Contains("event FreeLevelUp3_Fail", failed);
        Assert.Contains("SkillItem3/lblSkillValue=$60/M", Screens(failed, "MainUI")[1]);
        string watched = Run(tap);
        Assert.Contains("event FreeLevelUp3_Complete", watched);
        Assert.Contains("SkillItem3/lblSkillValue=$120/M", Screens(watched, "MainUI")[1]);
        // With gold, a purchase after FreeLevelUpCd timer ticks turns the item FREE; one before does not.
        string timer = Run("wait 1;click SkillItem2/picBg;screen;wait 21;click SkillItem2/picBg;screen", NewData("IsShowGuideAnimation=1", "Item_Gold=100000"));
        Assert.Contains("SkillItem2/lblLevelUpCost=$10.0K", Screens(timer, "MainUI")[0]);
        Assert.Contains("SkillItem2/lblSkillValue=200米, SkillItem2/lblLevelUpCost=FREE", Screens(timer, "MainUI")[1]);
    }

    [Fact]
    public void Job06_FingerHint()
    {
        // CheckFingerGuideTime is 3 s; the run shows a result, collect returns to Ready.
        string o = Run(Skip + "screen;wait 2;screen;" + OneRun + "click GameResultUI/btnCollect;screen;wait 3.5;screen");
        var main = Screens(o, "MainUI");
        Assert.DoesNotContain("picFinger", main[0]);
        Assert.Contains("picFinger", main[1]);
        Assert.DoesNotContain("picFinger", main[2]);
        Assert.Contains("picFinger", main[3]);
    }

    [Fact]
    public void Job07_Run()
    {
        var battle = Screens(firstRun.Value, "BattleUI");
        // Out to MaxDistance = distance level 1 (100) + Classic skin (10), then paused on the swipe guide.
        int at3s = int.Parse(Regex.Match(battle[1], @"lblDistance=(\d+)m").Groups[1].Value);
        Assert.InRange(at3s, 1, 109);
        Assert.Contains("lblDistance=110m", battle[2]);
        Assert.Contains("picGuide", battle[2]);
        Assert.Equal(battle[2], battle[3]);
        Assert.DoesNotContain("picGuide", battle[4]);
        Assert.Equal(0, Hits(battle[3]));
        Assert.Contains("/11", battle[3]);
        // Coming back: the hit counter rises, coins fly and the gold label counts up.
        Assert.True(Hits(battle.Last()) > 0);
        Assert.Contains(battle, b => b.Contains("GoldAni"));
        var totals = battle.Select(b => Label(b, "lblTotalGold")).Where(t => t != null).Distinct().ToList();
        Assert.True(totals.Count >= 2, string.Join("\n", battle));
        // Swipes steer: to the road's right edge (x 2.5 = 25 px x TouchOffset 0.1) and no further.
        string edge = ResultGold(Run(Skip + "click btnStartGame;wait 4;swipe 25;wait 14;screen"));
        Assert.NotEqual(ResultGold(firstRun.Value), edge);
        Assert.Equal(edge, ResultGold(Run(Skip + "click btnStartGame;wait 4;swipe 400;wait 14;screen")));
    }

    static string ResultGold(string output)
    {
        return Label(Screens(output, "GameResultUI").Last(), "lblGold");
    }

    [Fact]
    public void Job08_GoldenBonus()
    {
        string o = firstRun.Value;
        Assert.Contains("event goldtime", o);
        var battle = Screens(o, "BattleUI");
        var bonus = battle.Where(b => b.Contains("GroupShowTime")).ToList();
        Assert.Contains("picGoldenSlider5", bonus[0]);
        // Hits in the band pay but don't count.
        Assert.Single(bonus.Select(Hits).Distinct());
        Assert.True(bonus.Select(b => Label(b, "lblTotalGold")).Distinct().Count() >= 2, string.Join("\n", bonus));
        // Past the band the bonus ends and the golden count starts again.
        var after = battle.Skip(Array.IndexOf(battle, bonus.Last()) + 1).ToList();
        Assert.NotEmpty(after);
        Assert.All(after, b => Assert.DoesNotContain("GroupShowTime", b));
        Assert.All(after, b => Assert.DoesNotContain("picGoldenSlider", b));
    }

    [Fact]
    public void Job09_RunResult()
    {
        string o = firstRun.Value;
        // The tally counts up to the result screen's gold.
        var tally = Screens(o, "BattleUI").Select(b => Label(b, "lblResultGold")).Where(t => t != null).Distinct().ToList();
        Assert.True(tally.Count >= 3);
        string result = Screens(o, "GameResultUI").Last();
        Assert.Equal(tally.Last(), Label(result, "lblGold"));
        Assert.Matches("lblMultiple=[2-7]倍", result);
        // Collect pays exactly that gold, adds experience, returns to Ready and flies coins.
        double gold = Gold(firstData);
        Assert.Equal("$" + GameTool.GoldToString(gold), Label(result, "lblGold"));
        Assert.True(double.Parse(Pref(firstData, "Item_Exp")) > 0);
        Assert.Equal("1", Pref(firstData, "Item_GameTotal"));
        Assert.Contains("picGoldTemp", Screens(o, "MainUI").Last());
        // The video pays gold x multiplier.
        string data = NewData();
        string video = Run(FirstRunScript + "click btnVideoCollect;wait 0.1", data);
        int multiple = int.Parse(Regex.Match(Screens(video, "GameResultUI").Last(), "lblMultiple=(\\d)倍").Groups[1].Value);
        Assert.Contains("event GameResult_Complete", video);
        Assert.Equal(gold * multiple, Gold(data));
        // Videos that fail pay no multiple, then or on the free collect.
        data = NewData();
        Run(FirstRunScript + "click btnVideoCollect;wait 0.1;click btnVideoCollect;wait 0.1;click btnCollect", data, adResult: "1");
        Assert.Equal(gold, Gold(data));
    }

    [Fact]
    public void Job10_LevelUp()
    {
        // The first run's experience fills level 1 (20): level 2 and its reward (3000).
        string o = firstRun.Value;
        Assert.Equal("2", Pref(firstData, "PlayerCurrLevel"));
        Assert.Contains("lblNowLevel=2, lblNextLevel=3", Screens(o, "MainUI").Last());
        Assert.Contains("lblReward=$3.00K", Screens(o, "LevelUpRewardUI").Last());
        string data = NewData();
        Run(FirstRunScript + "click btnCollect;wait 1;click LevelUpRewardUI/btnCollect", data);
        Assert.Equal(Gold(firstData) + 3000, Gold(data));
        // A failed video pays no multiple on the collect after it.
        data = NewData();
        Run(FirstRunScript + "click btnCollect;wait 1;click LevelUpRewardUI/btnVideoCollect;wait 0.1;click LevelUpRewardUI/btnCollect", data, adResult: "1");
        Assert.Equal(Gold(firstData) + 3000, Gold(data));
    }

    [Fact]
    public void Job11_FreeGold()
    {
        string data = NewData("IsShowGuideAnimation=1;PlayerSkillLevelKeyDistance=2");
        string o = Run("wait 1;click btnAdd;screen;click btnNo;screen;click btnAdd;click btnVideo;screen", data);
        // 500 x (2 + 1 + 1) skill levels.
        Assert.Contains("[GetGoldUI] labels: lblReward=$2.00K", Screens(o, "GetGoldUI")[0]);
        Assert.Single(Screens(o, "GetGoldUI"));
        Assert.Contains("event AddGold_Complete", o);
        Assert.Equal(2000, Gold(data));
        Assert.Contains("GroupGold/lblValue=2.00K", Screens(o, "MainUI").Last());
    }

    [Fact]
    public void Job12_Skins()
    {
        string data = NewData();
        string o = Run(Skip + "click btnSkin;screen;click picIcon;screen;click btnRandom;wait 0.1;screen;click btnNo;"
            + "click SkinItem2/picIcon;screen;click btnEquip;click btnClose;wait 1;click btnStartGame;wait 4;screen", data);
        var skin = Screens(o, "SkinUI");
        // 8 skins, one owned: two pages of six, only the owned cell can be tapped.
        Assert.Contains("1/8", skin[0]);
        Assert.Contains("PageIndex x2", skin[0]);
        Assert.Equal("btnClose, picIcon, btnRandom", Buttons(skin[0]));
        Assert.Contains("lblSkillValue1=+1次撞击, lblSkillValue2=+10米, lblSkillValue3=+$10/分钟", skin[1]);
        Assert.Contains("picSelect", skin[1]);
        Assert.DoesNotContain("btnEquip", skin[1]);
        // The random skin (seed 4: Gold, id 8) is unlocked, its page 2 shown, Equip offered.
        Assert.Contains("event GetSkin_Complete", o);
        Assert.Contains("2/8", skin[2]);
        Assert.Equal("1", Pref(data, "SkinHave_8"));
        Assert.Contains("lblBtnYesText=装备", Screens(o, "PopupBoxYesOrNoUI")[0]);
        Assert.DoesNotContain("SkinItem3", skin[2]);
        Assert.Contains("lblSkillValue1=+5次撞击, lblSkillValue2=+50米, lblSkillValue3=+$120/分钟", skin[3]);
        Assert.Contains("btnEquip", Buttons(skin[3]));
        // Equipped: the run's hit limit and distance take the skin's values (10 + 5, 100 + 50).
        Assert.Equal("8", Pref(data, "SkinEquip"));
        string battle = Screens(o, "BattleUI").Last();
        Assert.Contains("/15", battle);
        Assert.Contains("lblDistance=150m", battle);
    }

    [Fact]
    public void Job13_OfflineReward()
    {
        string data = NewData();
        Run(Skip, data);
        // Left 10 minutes ago (on GetTime's clock: the device clock, as the server time fails).
        long now = (DateTime.Now.Ticks - 621355968000000000) / 10000000;
        string file = Path.Combine(data, "playerprefs.json");
        File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "\"LeaveTime\": \"\\d+\"", "\"LeaveTime\": \"" + (now - 600) + "\""));
        string o = Run("wait 1;screen;click OffLineUI/btnCollect;wait 0.1;screen", data);
        string offline = Screens(o, "OffLineUI")[0];
        // Rate: offline level 1 (60) + Classic skin (10) per minute; paid once for the seconds away.
        double gold = Gold(data);
        double seconds = gold * 60 / 70;
        Assert.InRange(seconds, 600, 610);
        Assert.Equal(Math.Round(seconds), seconds, 6);
        Assert.Equal("+$" + GameTool.GoldToString(gold), Label(offline, "lblOffLineValue"));
        Assert.Single(Screens(o, "OffLineUI"));
    }

    [Fact]
    public void Job14_InterstitialPacing()
    {
        // InsertOpenNum 3, then every 2nd game up to 10 games: the ad after games 3 and 5.
        string script = Skip + string.Concat(Enumerable.Repeat(OneRun + "click GameResultUI/btnCollect;wait 1;click LevelUpRewardUI/btnCollect;wait 1;", 5));
        var games = Run(script).Split("> click GameResultUI/btnCollect").Skip(1)
            .Select(g => g.Substring(0, g.IndexOf("> ")).Contains("event InsertVideo_Click")).ToList();
        Assert.Equal(new[] { false, false, true, false, true }, games);
    }
}
