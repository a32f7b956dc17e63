using System;
using UnityEngine;

/// <summary>
/// The object the engine starts: hands the scene's UI root and camera to UIManager, loads behind
/// the loading screen, then starts the player data, the map and the Ready state. Keeps the game
/// clock and the time the player left.
/// </summary>
public class GameApp : SingletonMono<GameApp>
{
    public Transform UIRoot;
    public Camera UICamera;

    /// <summary>
    /// Real seconds since start, whatever the timeScale.
    /// </summary>
    public static double GameTime { get; private set; }

    private const string LeaveTimeKey = "LeaveTime";
    private const string GuideKey = "IsShowGuideAnimation";

    private float timerSecond;
    private bool isLoaded;
    /// <summary>
    /// Seconds away waiting for the offline reward until the game is Ready, or -1.
    /// </summary>
    private double offLineTime = -1;

    private void Start()
    {
        GameTime = 0;
        UIManager.getInstance.SetUIRoot(UIRoot);
        UIManager.getInstance.SetUICamera(UICamera);

        LoadSceneUI loadSceneUI = UIManager.getInstance.Open<LoadSceneUI>();
        loadSceneUI.Init(1, OnLoadComplete, true);
        BuffManager.getInstance.ReadBuffTemp(loadSceneUI.SetProgress);

        DownloadGameConfig.getInstance.DownloadConfig();
        GameTool.GetServerTime();
    }

    private void OnLoadComplete()
    {
        UIManager.getInstance.Close<LoadSceneUI>();
        PlayerInfo.getInstance.Init();
        MapControl.Instance.Init();
        // The guide animation plays behind the main screen until the player skips it once.
        MapControl.Instance.GuideAnimationParent.SetActive(!PlayerPrefsTools.GetData(GuideKey, false));
        GameManager.Instance.ChangeState(GameState.Ready);
        isLoaded = true;
        ShowOffLine();
    }

    protected override void Update()
    {
        base.Update();
        GameTime += Time.unscaledDeltaTime;
        timerSecond += Time.unscaledDeltaTime;
        while (timerSecond >= 1)
        {
            timerSecond -= 1;
            EventManager.Call("ON_GAME_TIMER");
        }
    }

    /// <summary>
    /// Called with the clock (server or device) once it is known: a player back after a minute or
    /// more gets the offline reward screen once the game is Ready.
    /// </summary>
    public static void SetVersionTime(DateTime time)
    {
        double leaveTime = PlayerPrefsTools.GetData(LeaveTimeKey, 0d);
        if (leaveTime <= 0)
        {
            return;
        }
        // Seconds since 1970 on the same clock as GameTool.GetTime, which the leaving time used.
        double seconds = (time.Ticks - 621355968000000000) / 10000000 - leaveTime;
        if (seconds >= 60)
        {
            Instance.offLineTime = seconds;
            if (Instance.isLoaded)
            {
                Instance.ShowOffLine();
            }
        }
    }

    private void ShowOffLine()
    {
        if (offLineTime >= 0)
        {
            UIManager.getInstance.Open<OffLineUI>().Refresh(offLineTime);
            offLineTime = -1;
        }
    }

    /// <summary>
    /// Skip on the first-launch guide: remembered, the guide hides and the main screen reopens.
    /// </summary>
    public void SkipGuideAnimation()
    {
        PlayerPrefsTools.SetData(GuideKey, true);
        MapControl.Instance.GuideAnimationParent.SetActive(false);
        GameManager.Instance.ChangeState(GameState.Ready);
    }

    private void SaveLeaveTime()
    {
        PlayerPrefsTools.SetData(LeaveTimeKey, (double)GameTool.GetTime());
        PlayerPrefs.Save();
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        EventManager.Call("APPLICATION_FOCUS", hasFocus);
        if (!hasFocus)
        {
            SaveLeaveTime();
        }
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            SaveLeaveTime();
        }
    }

    private void OnApplicationQuit()
    {
        SaveLeaveTime();
    }
}
