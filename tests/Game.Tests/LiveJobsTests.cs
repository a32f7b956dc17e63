/*
 * Calls the game's own classes in this process for each job and asserts what their public entry
 * points produce. Time advances only through the statically imported LiveScene helpers (Run,
 * Until) or PlayerLoop.Step, so results depend on stepped frames rather than on the wall clock.
 * Every test except Job22_Tables starts with Fresh(). Network answers come from the Reply
 * function, and log text is drained with TakeLog. GameConfig values are static and shared, so
 * Job15_RemoteConfig restores them in a finally block. The assembly runs its tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LocalModels;
using Tween;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static LiveScene;
using Object = UnityEngine.Object;

// Jobs 15 and 17-25 of JOBS.md, run in this process through their public starts.
public class LiveJobsTests
{
    /// <summary>
    /// Treats five GameConfig statics as one tuple, so a test can snapshot them, compare all five
    /// in one assertion and restore them in one assignment. The expected (5, 7, false, 4, 45)
    /// follows this field order.
    /// </summary>
    static (int, int, bool, int, int) Config
    {
        get { return (GameConfig.CheckCheckSkillLevelUpGameNum, GameConfig.CheckFingerGuideTime, GameConfig.IsInsertVideoOpen, GameConfig.InsertOpenNum, GameConfig.FreeLevelUpCd); }
        set { (GameConfig.CheckCheckSkillLevelUpGameNum, GameConfig.CheckFingerGuideTime, GameConfig.IsInsertVideoOpen, GameConfig.InsertOpenNum, GameConfig.FreeLevelUpCd) = value; }
    }

    [Fact]
    public void Job15_RemoteConfig()
    {
        Fresh();
        var saved = Config;
        // Copied with ToList because the finally block clears this same dictionary and refills it
        // from the copy.
        var ranges = GameConfig.DicInsertVideoConfig.ToList();
        try
        {
            // A closed port: the error is logged and the defaults stay.
            Hosts("http://127.0.0.1:9");
            DownloadGameConfig.getInstance.DownloadConfig();
            // Any log output counts as the sign that the failed request was handled. Only after
            // that is the config compared with the untouched snapshot.
            Assert.True(Until(() => TakeLog().Length > 0), "no error logged");
            Assert.Equal(saved, Config);

            // From here requests go to the local server. Only the config path gets JSON; every
            // other path gets 404.
            Hosts(Local);
            // InsertConfig [0,5,1,5,100,4,9] is read in threes as range start, end and value: 0-5
            // gives 1 and 5-100 gives 4. The trailing 9 makes no entry, as the last assertion
            // expects.
            Reply = p => p == "/GameConfig/raw/master/CityDestructionKing" ? (200, "{\"CheckCheckSkillLevelUpGameNum\":5,\"CheckFingerGuideTime\":7,"
                + "\"IsInsertVideoOpen\":false,\"InsertOpenNum\":4,\"FreeLevelUpCd\":45,\"InsertConfig\":[0,5,1,5,100,4,9]}") : (404, "");
            DownloadGameConfig.getInstance.DownloadConfig();
            // The values arrive only after the request completes, so the test waits for one
            // changed field before comparing all five.
            Assert.True(Until(() => GameConfig.FreeLevelUpCd == 45), "config not applied");
            Assert.Equal((5, 7, false, 4, 45), Config);
            Assert.Equal(new[] { "0-5:1", "5-100:4" }, GameConfig.DicInsertVideoConfig.Select(e => e.Key[0] + "-" + e.Key[1] + ":" + e.Value));
        }
        finally
        {
            // Runs even when an assertion fails, because later tests read the same static
            // GameConfig. The dictionary is refilled entry by entry since it was cleared, not
            // replaced.
            Config = saved;
            GameConfig.DicInsertVideoConfig.Clear();
            foreach (var e in ranges) GameConfig.DicInsertVideoConfig.Add(e.Key, e.Value);
        }
    }

    [Fact]
    public void Job15_ServerTime()
    {
        Fresh();
        // The device clock on GetTime's scale.
        Func<long> device = () => (DateTime.Now.Ticks - 621355968000000000) / 10000000;
        // One day ahead in Unix milliseconds, sent as "0=<ms>". GetTime works in seconds, so the
        // gap from the device clock should be close to 86400.
        long ahead = DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeMilliseconds();
        Reply = p => p.StartsWith("/cgi-bin/gts/time5a.pr") ? (200, "0=" + ahead) : (404, "");
        GameTool.GetServerTime();
        // A gap above an hour shows the server value took effect. The exact gap is kept in served
        // and checked at the end, after the fallback cases.
        Assert.True(Until(() => Math.Abs(GameTool.GetTime() - device()) > 3600), "server time not used");
        long served = GameTool.GetTime() - device();

        // A 500 answer must drop the server offset, bringing GetTime back within 2 s of the device
        // clock.
        Reply = p => (500, "");
        GameTool.GetServerTime();
        Assert.True(Until(() => Math.Abs(GameTool.GetTime() - device()) <= 2), "no fallback to the device clock");

        // An answer that is not a number leaves the device clock in use.
        Reply = p => (200, "0=soon");
        GameTool.GetServerTime();
        string log = "";
        // TakeLog is read on every poll, so its text is appended to log. That way the
        // FormatException is still found if it arrived in an earlier poll's read.
        Assert.True(Until(() => (log += TakeLog()).Contains("FormatException")));
        Assert.InRange(GameTool.GetTime() - device(), -2, 2);

        // The server said one day ahead: GetTime must be a day ahead of the device clock.
        Assert.InRange(served, 86400 - 5, 86400 + 5);
    }

    [Fact]
    public void Job16_AppFocus()
    {
        // A finger down during a run; losing focus ends that touch, so its drag no longer steers.
        Fresh();
        Game();
        GameManager.Instance.ChangeState(GameState.Gameing);
        // Touches only steer once the player is in ActorState.Action, so the test waits for that
        // before pressing.
        Assert.True(Until(() => PlayerControl.Instance.ActorState == ActorState.Action));
        Transform ball = PlayerControl.Instance.BallPoint;
        var at = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Input.SetTouch(TouchPhase.Began, at);
        PlayerLoop.Step(Frame);
        // Focus is lost between Began and Moved. The 20 px move that follows must leave the ball
        // at x 0.
        PlayerLoop.SendFocus(false);
        Input.SetTouch(TouchPhase.Moved, at + new Vector2(20, 0));
        PlayerLoop.Step(Frame);
        Assert.Equal(0f, ball.localPosition.x);
        Input.SetTouch(TouchPhase.Began, at);
        PlayerLoop.Step(Frame);
        Input.SetTouch(TouchPhase.Moved, at + new Vector2(20, 0));
        PlayerLoop.Step(Frame);
        Input.ClearTouches();
        // A new Began and the same 20 px move now steer: 20 px × 0.1 per px gives x 2.
        Assert.Equal(2f, ball.localPosition.x, 3);
    }

    [Fact]
    public void Job17_SettingUI()
    {
        Fresh();
        var view = UI.Open<SettingUI>();
        Run(0.3f);
        // Reads the sprite name on each group's picIcon. Clicking a group flips its suffix from a
        // to b, and a second click flips it back.
        Func<string, string> icon = g => view.transform.Find("picBg/" + g + "/picIcon").GetComponent<Image>().sprite.name;
        Assert.Equal(("UI_shezhi01a", "UI_shezhi02a"), (icon("GroupSound"), icon("GroupVibration")));
        Click(view, "picBg/GroupSound");
        Click(view, "picBg/GroupVibration");
        Assert.Equal(("UI_shezhi01b", "UI_shezhi02b"), (icon("GroupSound"), icon("GroupVibration")));
        Click(view, "picBg/GroupSound");
        Assert.Equal("UI_shezhi01a", icon("GroupSound"));

        Click(view, "picBg/GroupLanguage");
        Assert.True(Shown(UI.GetView<LanguageUI>()));

        // Tapping picMask does not hide the view at once; it stays shown until 0.3 s of play have
        // run.
        Click(view, "picMask");
        Assert.True(Shown(view));
        Run(0.3f);
        Assert.False(Shown(view));
    }

    [Fact]
    public void Job18_ReStartUI()
    {
        Fresh();
        var view = UI.Open<ReStartUI>();
        Assert.Equal("5", Text(view, "lblTime"));
        // btnReStart hides the view, but the countdown keeps running. After 2.05 s lblTime reads
        // 3, so it drops once per whole second, and the game ends only when it reaches 0.
        Click(view, "btnReStart");
        Assert.False(Shown(view));
        Run(2.05f);
        Assert.Equal("3", Text(view, "lblTime"));
        Assert.NotEqual(GameState.End, GameManager.Instance.GameState);
        Run(3f);
        Assert.Equal("0", Text(view, "lblTime"));
        Assert.Equal(GameState.End, GameManager.Instance.GameState);
        Assert.Equal(1, PlayerInfo.getInstance.GetItemType(ItemType.GameTotal));

        // The view from the first Open is reused here, so reopening must reset lblTime to 5.
        // btnQuit then ends the game at once, raising GameTotal to 2 with no wait.
        UI.Open<ReStartUI>();
        Assert.Equal("5", Text(view, "lblTime"));
        Click(view, "btnQuit");
        Assert.Equal(2, PlayerInfo.getInstance.GetItemType(ItemType.GameTotal));

        // A later restart counts down again.
        UI.Open<ReStartUI>();
        // The third opening must count down from 5 again rather than stay at 0: 5.05 s later
        // GameTotal is 3.
        Click(view, "btnReStart");
        Run(5.05f);
        Assert.Equal(3, PlayerInfo.getInstance.GetItemType(ItemType.GameTotal));
    }

    [Fact]
    public void Job19_Popups()
    {
        Fresh();
        var calls = new List<string>();
        PopupBoxManager.Show(new PopupBoxData { PopupBoxType = PopupBoxType.YesOrNo, isRawIcon = true, title = "Equip?", btnNoText = "Later", btnYesEvent = () => calls.Add("yes"), btnNoEvent = () => calls.Add("no") });
        var box = UI.GetView<PopupBoxYesOrNoUI>();
        Assert.Equal(("Equip?", "Later"), (Text(box, "lblTitle"), Text(box, "btnNo/lblBtnNoText")));
        Click(box, "btnNo");
        Assert.False(Shown(box));
        // The second Show reuses the same PopupBoxYesOrNoUI, so box still points at it, and calls
        // records no then yes in click order.
        PopupBoxManager.Show(new PopupBoxData { PopupBoxType = PopupBoxType.YesOrNo, isRawIcon = true, btnYesEvent = () => calls.Add("yes") });
        Click(box, "btnYes");
        Assert.False(Shown(box));
        Assert.Equal(new[] { "no", "yes" }, calls);

        PopupBoxManager.ShowTip("Saved");
        var tip = UI.GetView<PopupBoxTipUI>();
        Assert.Equal("Saved", Text(tip, "lblText"));
        // The tip lasts about 2 s: still shown at 1.9 s and gone by 2.1 s.
        Run(1.9f);
        Assert.True(Shown(tip));
        Run(0.2f);
        Assert.False(Shown(tip));

        // A tip that ends while a popup is open leaves the popup up.
        PopupBoxManager.Show(new PopupBoxData { PopupBoxType = PopupBoxType.YesOrNo, isRawIcon = true });
        PopupBoxManager.ShowTip("Saved");
        Run(2.1f);
        Assert.True(Shown(box) && !Shown(tip));
    }

    [Fact]
    public void Job20_Buffs()
    {
        Fresh();
        Buffs();
        var carrier = new GameObject("Carrier").AddComponent<ActorBuff>();
        // Repel pushes the carrier from x 0 towards -2. It is part way after 0.25 s and exactly at
        // -2 after 0.75 s in all.
        BuffManager.getInstance.AddBuff(carrier, BuffType.Repel);
        Run(0.25f);
        Assert.InRange(carrier.transform.position.x, -1.9f, -0.1f);
        Run(0.5f);
        Assert.Equal(-2f, carrier.transform.position.x);
        // The ended buff removed itself, so the same template can be added again.
        BuffManager.getInstance.AddBuff(carrier, 1);
        Run(1f);
        Assert.Equal(-4f, carrier.transform.position.x);
        // A once-type knockback also runs its course, then removes itself.
        var templates = (Dictionary<int, BuffTemp>)typeof(BuffManager).GetField("dicTemp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(BuffManager.getInstance);
        templates[3] = new BuffTemp("3,RepelOnce,0,0,,0,0.5,0,2");
        // Two applications in turn move the carrier from -4 to -8, so each must push 2 and remove
        // itself before the next one starts.
        BuffManager.getInstance.AddBuff(carrier, 3);
        Run(1f);
        BuffManager.getInstance.AddBuff(carrier, 3);
        Run(1f);
        Assert.Equal(-8f, carrier.transform.position.x);
    }

    [Fact]
    public void Job21_Sdk()
    {
        Fresh();
        int paid = 0;
        SDKManager.ShowVideo(ADTrigger.AddGold, () => paid++);
        // The video pays on the next frame: after one Step the callback has run once.
        PlayerLoop.Step(Frame);
        Assert.Equal(1, paid);
        Assert.True(SDKManager.IsEnabledAd(ADTrigger.AddGold));
        SDKManager.LogEvent("lvlup2", "3");
        // The key id appears twice. The logged line keeps the later value 5 in the first key's
        // place, giving "id=5,from=shop".
        SDKManager.LogEvent("skin", new LogEventParams("id", "2"), new LogEventParams("from", "shop"), new LogEventParams("id", "5"));
        var results = new List<bool>();
        LorbetraSdkUtil.GetInstance().CreateAd("Test", results.Add);
        // A callback of "name|2" must report failure and a bare name success, hence false then
        // true.
        LorbetraSdkUtil.GetInstance().OnAdCallback("Test|2");
        LorbetraSdkUtil.GetInstance().OnAdCallback("Test");
        Assert.Equal(new[] { false, true }, results);
        Assert.Contains("event AddGold_Click\nevent AddGold_Complete\nevent lvlup2 3\nevent skin id=5,from=shop\n", TakeLog());
    }

    [Fact]
    public void Job22_Tables()
    {
        var m = new LocalModelManager();
        // Row counts per table: map 4, obstacles 3, skill config 18, skill items 3, player levels
        // 6, skins 8.
        Assert.Equal((4, 3, 18, 3, 6, 8), (m.GetMapData_ItemModelInstance().GetAllElements().Count, m.GetObs_ItemModelInstance().GetAllElements().Count,
            m.GetPlayerSkill_ConfigModelInstance().GetAllElements().Count, m.GetPlayerSkill_ItemModelInstance().GetAllElements().Count,
            m.GetPlayer_ItemModelInstance().GetAllElements().Count, m.GetSkin_ItemModelInstance().GetAllElements().Count));
        Assert.Equal((3, 3, 2, 5, 8), (m.GetMapData_ItemModelInstance().GetElementById(3).ID, m.GetObs_ItemModelInstance().GetElementById(3).ID,
            m.GetPlayerSkill_ItemModelInstance().GetElementById(2).ID, m.GetPlayer_ItemModelInstance().GetElementById(5).Level, m.GetSkin_ItemModelInstance().GetElementById(8).ID));
        // Keyed by Level: the last row of that level wins; no row gives null.
        Assert.Equal(3, m.GetPlayerSkill_ConfigModelInstance().GetElementById(6).SkillID);
        Assert.Null(m.GetPlayer_ItemModelInstance().GetElementById(7));
    }

    [Fact]
    public void Job23_UIManager()
    {
        Fresh();
        var lang = UI.Open<LanguageUI>();
        // Open must return the same instance GetView gives, placed under UIRoot and drawn by
        // UiCamera.
        Assert.True(lang == UI.GetView<LanguageUI>() && Shown(lang) && lang.transform.parent == UI.UIRoot && lang.Canvas.worldCamera == UI.UiCamera);
        int closed = 0;
        // The callback belongs only to this close. The later close passes none, so closed stays at
        // 1.
        UI.Close<LanguageUI>(() => closed++);
        Assert.False(Shown(lang));
        UI.Open<LanguageUI>();
        UI.Close<LanguageUI>();
        Assert.Equal(1, closed);

        var holder = new GameObject("Holder").transform;
        holder.SetParent(UI.UIRoot);
        var restart = UI.LoadView<ReStartUI>(holder);
        Assert.True(restart.transform.parent == holder && restart == UI.GetView<ReStartUI>());
        var setting = UI.Open<SettingUI>();
        UI.Open<LanguageUI>();
        // CloseAll hides every open view except the one named, including the ReStartUI loaded
        // under holder.
        UI.CloseAll("SettingUI");
        Assert.Equal((true, false, false), (Shown(setting), Shown(lang), Shown(restart)));
    }

    [Fact]
    public void Job24_NumberAndHelperRules()
    {
        Fresh();
        // A string that does not parse gives 0 instead of throwing.
        Assert.Equal((12.5, 0.0), ("12.5".ToDouble(), "abc".ToDouble()));
        // RRGGBBAA: FF gives 1, 80 gives 128/255, 00 gives 0 and 40 gives 64/255 alpha.
        Assert.Equal(new Color(1, 128 / 255f, 0, 64 / 255f), GameTool.HexToColor("FF800040"));

        var root = new GameObject("Root");
        var child = new GameObject("Child");
        child.transform.SetParent(root.transform);
        TweenBase a = root.AddComponent<TweenScale>(), b = child.AddComponent<TweenPosition>(), c = child.AddComponent<TweenColor>();
        a.TriggerGroup = b.TriggerGroup = 2;
        // The transform form gathers tweens of that group from itself and its children, root
        // first. The array form filters the given tweens, and c is in the default group 0.
        Assert.Equal(new[] { a, b }, root.transform.GetTweenByGroup(2));
        Assert.Equal(new[] { c }, new[] { b, c }.GetTweenByGroup(0));
        Assert.Same(b, child.transform.GetTweenByGroup<TweenPosition>(2));

        // The render texture is cached per id and fed by a camera named BallRender8 under UIRoot.
        var texture = GameTool.GetBallRender(8);
        Assert.Same(texture, GameTool.GetBallRender(8));
        Assert.Same(texture, UI.UIRoot.GetComponentsInChildren<Camera>().Single(k => k.name == "BallRender8").targetTexture);

        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var rect = new GameObject("Rect", typeof(RectTransform)).transform;
        rect.position = new Vector3(100, 50, 0);
        Assert.Equal(new Vector2(-100, -50), new Vector3(0, 0, 10).WorldToUI((RectTransform)rect));

        var button = new GameObject("Button").AddComponent<Button>();
        var ran = new List<string>();
        button.SetBtnFunc(() => ran.Add("first"));
        // SetBtnFunc replaces any earlier listener instead of adding to it, so only "second" runs.
        // It returns the button, which allows the chained Invoke.
        button.SetBtnFunc(() => ran.Add("second")).onClick.Invoke();
        Assert.Equal(new[] { "second" }, ran);
        // A click plays the ButtonClick clip on the SoundManager object's AudioSource.
        Assert.Equal("ButtonClick", GameObject.Find("SoundManager").GetComponent<AudioSource>().clip.name);

        // Drains the log first. Log is silent while IsOpenLog is false, and an Error entry is
        // prefixed "Error: ".
        TakeLog();
        DebugTools.Log("hidden");
        DebugTools.IsOpenLog = true;
        try { DebugTools.Log("shown", DebugType.Error); }
        finally { DebugTools.IsOpenLog = false; }
        Assert.Equal("Error: shown\n", TakeLog());
    }

    [Fact]
    public void Job25_PrefabComponents_UI()
    {
        Fresh();
        // ButtonPress: pressed looks only while the button can be pressed.
        var press = new GameObject("Btn", typeof(Button)).AddComponent<ButtonPress>();
        var img = new GameObject("Img").AddComponent<Image>();
        var txt = new GameObject("Txt").AddComponent<Text>();
        Sprite up = new Sprite(), down = new Sprite();
        press.ListImgState = new List<ButtonPress.ImageStateBase> { new ButtonPress.ImageStateBase { Image = img, normalSprite = up, pressSprite = down } };
        press.ListTxtState = new List<ButtonPress.TextStateBase> { new ButtonPress.TextStateBase { text = txt, normalColor = Color.white, pressColor = Color.black } };
        press.OnPointerDown();
        Assert.Equal((down, Color.black), (img.sprite, txt.color));
        press.OnPointerUp();
        Assert.Equal((up, Color.white), (img.sprite, txt.color));
        press.Btn.interactable = false;
        press.OnPointerDown();
        // With interactable false, OnPointerDown leaves the normal sprite in place.
        Assert.Same(up, img.sprite);

        // FlowLight: a sweep across its parent, a pause at the end, then again.
        var strip = new GameObject("Strip", typeof(RectTransform)).GetComponent<RectTransform>();
        strip.sizeDelta = new Vector2(100, 10);
        var light = new GameObject("Light", typeof(RectTransform)).GetComponent<RectTransform>();
        light.sizeDelta = new Vector2(20, 10);
        light.SetParent(strip);
        var flow = light.gameObject.AddComponent<FlowLight>();
        (flow.speed, flow.delay) = (2, 0.5f);
        var xs = new List<float>();
        for (int i = 0; i < 30; i++) { PlayerLoop.Step(0.05f); xs.Add(light.anchoredPosition.x); }
        // ±60 is half the strip plus half the light (50 + 10). The light starts just off the left
        // edge, stops just off the right, and holds at 60 for delay 0.5 s, ten 0.05 s steps,
        // before restarting below 0.
        int end = xs.IndexOf(60);
        Assert.InRange(end, 8, 11);
        Assert.True(xs[0] > -60 && xs[0] < 0 && xs.Skip(end).Take(10).All(x => x == 60) && xs.Skip(end + 10).Any(x => x < 0));

        // Canvas and effect orders follow the view's canvas.
        var viewCanvas = new GameObject("View").AddComponent<Canvas>();
        viewCanvas.sortingOrder = 100;
        var sub = new GameObject("Sub", typeof(Canvas));
        sub.SetActive(false);
        var canvas = sub.GetComponent<Canvas>();
        var order = sub.AddComponent<CanvasOrderInView>();
        var effect = sub.AddComponent<EffectOrderInView>();
        var fxRenderer = new GameObject("Fx", typeof(ParticleSystem), typeof(ParticleSystemRenderer)).GetComponent<Renderer>();
        fxRenderer.transform.SetParent(sub.transform);
        order.canvas = effect.canvas = viewCanvas;
        order.orderInView = effect.orderInView = 5;
        sub.SetActive(true);
        PlayerLoop.Step(Frame);
        // Sorting order is the view canvas's order plus orderInView: 100 + 5 = 105, for the
        // sub-canvas and the particle renderer alike.
        Assert.Equal((true, 105, 105), (canvas.overrideSorting, canvas.sortingOrder, fxRenderer.sortingOrder));
        viewCanvas.sortingOrder = 200;
        sub.SetActive(false);
        sub.SetActive(true);
        // Re-enabling alone picks up the new 200 + 5 with no Step, so the order is applied on
        // enable.
        Assert.Equal((205, 205), (canvas.sortingOrder, fxRenderer.sortingOrder));

        // LanguageText sets its text on enable when it has an id.
        var label = new GameObject("Label");
        label.SetActive(false);
        label.AddComponent<Text>().text = "hello";
        label.AddComponent<LanguageText>().languageId = 7;
        label.SetActive(true);
        // On enable the text is replaced by the string for id 7, overwriting "hello".
        Assert.Equal(7.ToLanguage(), label.GetComponent<Text>().text);

        // PageView shows one page and tells which.
        var pager = new GameObject("PageView").AddComponent<PageView>();
        var content = new GameObject("Content").transform;
        content.SetParent(pager.transform);
        for (int i = 0; i < 3; i++) new GameObject("Page" + i).transform.SetParent(content);
        object page = null;
        EventManager.Add("OnSkinPageChange", v => page = v);
        pager.ChangePage(2);
        // ChangePage(2) shows only the second child, so pages count from 1. The OnSkinPageChange
        // event receives that same 2.
        Assert.Equal((false, true, false, 2), (content.GetChild(0).gameObject.activeSelf, content.GetChild(1).gameObject.activeSelf, content.GetChild(2).gameObject.activeSelf, (int)page));

        // Tweens: delay, forward, backwards with a callback, play on enable.
        var moving = new GameObject("Moving").AddComponent<TweenPosition>();
        (moving.from, moving.to, moving.duration, moving.delay) = (new Vector3(0, -50, 0), new Vector3(0, 100, 0), 0.5f, 0.2f);
        moving.OnReset();
        moving.PlayForward();
        Run(0.15f);
        // The 0.2 s delay holds the tween at from at 0.15 s. By 0.75 s it has run its 0.5 s and
        // sits at to.
        Assert.Equal(moving.from, moving.transform.localPosition);
        Run(0.6f);
        Assert.Equal(moving.to, moving.transform.localPosition);
        int back = 0;
        moving.PlayBackwards(() => back++);
        Run(0.8f);
        // Played backwards for 0.8 s it returns to from, and the callback runs once.
        Assert.Equal((moving.from, 1), (moving.transform.localPosition, back));
        var fading = new GameObject("Fading", typeof(Text));
        fading.SetActive(false);
        var fade = fading.AddComponent<TweenColor>();
        (fade.to, fade.duration, fade.PlayOnEnable) = (Color.clear, 0.3f, true);
        // PlayOnEnable starts the fade on SetActive(true). Alpha is part way at 0.1 s and fully
        // clear by 0.4 s.
        fading.SetActive(true);
        Run(0.1f);
        Assert.InRange(fading.GetComponent<Text>().color.a, 0.1f, 0.9f);
        Run(0.3f);
        Assert.Equal(Color.clear, fading.GetComponent<Text>().color);
    }

    [Fact]
    public void Job25_PrefabComponents_World()
    {
        Fresh();
        // ActorBallRotate orbits its point.
        var pivot = new GameObject("Pivot").transform;
        var ball = new GameObject("Ball").AddComponent<ActorBallRotate>();
        ball.transform.position = new Vector3(1, 0, 0);
        (ball.rotatePoint, ball.speed) = (pivot, 90);
        Run(1f, 0.1f);
        // The speed is in degrees per second: 90 over 1 s turns (1,0,0) to (0,0,1) around the
        // pivot at the origin.
        Assert.True(Quaternion.AngleAxis(-90, Vector3.up) * new Vector3(1, 0, 0) == ball.transform.position);

        // ChainLinkJoint hangs from its parent's body.
        var joint = new GameObject("Link", typeof(HingeJoint), typeof(ChainLinkJoint)).GetComponent<HingeJoint>();
        joint.transform.SetParent(new GameObject("Chain", typeof(Rigidbody)).transform);
        PlayerLoop.Step(Frame);
        // After one frame the hinge's connectedBody is the parent's Rigidbody.
        Assert.Same(joint.transform.parent.GetComponent<Rigidbody>(), joint.connectedBody);

        // GolderShan flickers between its bounds only while golden.
        var shan = new GameObject("Model", typeof(MeshRenderer), typeof(GolderShan)).GetComponent<GolderShan>();
        var mesh = shan.GetComponent<MeshRenderer>();
        Run(0.5f);
        // While not golden, _Size stays 0.
        Assert.Equal(0f, mesh.material.GetFloat("_Size"));
        shan.IsGolden = true;
        var sizes = new List<float>();
        for (int i = 0; i < 20; i++) { PlayerLoop.Step(0.05f); sizes.Add(mesh.material.GetFloat("_Size")); }
        int top = sizes.IndexOf(0.7f);
        // While golden, _Size stays within 0.3 to 0.7. It reaches 0.7 after the first step and
        // later falls below 0.35.
        Assert.True(top > 0 && sizes.All(s => s >= 0.3f && s <= 0.7f) && sizes.Skip(top).Min() < 0.35f);

        // GoldAnimation bounces, then flies to its target and reports.
        var coin = new GameObject("Coin").AddComponent<GoldAnimation>();
        GameObject landed = null;
        var target = new Vector3(300, 500, 0);
        coin.StartMove(target, g => landed = g);
        Run(0.25f);
        // After 0.25 s the coin has bounced up to about y 100. Within 3 s it reaches the target
        // and passes its own GameObject to the callback.
        Assert.InRange(coin.transform.localPosition.y, 99, 101);
        Assert.True(Until(() => landed != null, 3));
        Assert.True(landed == coin.gameObject && target == coin.transform.position);
    }

    [Fact]
    public void Job25_PrefabComponents_InGame()
    {
        Fresh();
        // Set before Game() so the run uses distance level 6, which gives the 360 max distance.
        PlayerPrefs.SetInt("PlayerSkillLevelKeyDistance", 6);
        Game();
        // MapItem: while idle the tiles scroll back and the one behind leapfrogs ahead.
        var tiles = MapControl.Instance.MapArray;
        Run(26f, 0.1f);
        // After 26 s of idling the first two tiles are 35 apart along z.
        Assert.Equal(35f, tiles[0].transform.position.z - tiles[1].transform.position.z, 2);

        // A run lays out obstacles moving ahead and a sign every 250 m (max distance 360).
        GameManager.Instance.ChangeState(GameState.Gameing);
        Assert.True(Until(() => Object.FindObjectOfType<ObsBase>() != null, 3));
        var sign = PlayerLoop.GetRootObjects().Select(g => g.GetComponent<PromptItem>()).Single(p => p != null);
        // Only one sign exists: max distance 360 leaves room for a sign only at 250.
        Assert.Equal(("-250m-", 250f), (Text(sign, "Text"), sign.transform.position.z));
        var obs = MapControl.Instance.ObsParent.GetComponentsInChildren<ObsBase>().First(o => !o.IsGolden);
        float z = obs.transform.position.z;
        Run(0.5f, 0.05f);
        // In 0.5 s the obstacle moves 5 to 7.5 along z, about 10 to 15 per second.
        Assert.InRange(obs.transform.position.z - z, 5f, 7.5f);

        // ObsBase: a hit obstacle dies, leaves the road, and pops up its price.
        obs.OnTrigger();
        Assert.True(obs.IsDie && !obs.gameObject.activeSelf);
        var price = Object.FindObjectOfType<ObsPriceItem>();
        Assert.Equal("+$" + GameTool.GoldToString(obs.DataTemp.Price), Text(price, "lblText"));
        Run(1f);
        // After 1 s the popped-up price label has risen to y 100.
        Assert.Equal(new Vector3(0, 100, 0), price.transform.Find("lblText").localPosition);
    }
}
