using System.Collections;
using UnityEngine;


/// <summary>
/// Moves the game between ready, playing and ended, and paces interstitial ads.
/// </summary>
public class GameManager : SingletonMono<GameManager>
{
    /// <summary>
    /// 游戏状态
    /// </summary>
    private GameState _gameState;

    /// <summary>
    /// 打开你的权限游戏界面时头上需要显示手指动画
    /// 原因是游戏时认为你知道手指动画了
    /// </summary>
    public static bool IsCheckFingerGuide = false;

    /// <summary>
    /// 动画监测任务
    /// </summary>
    private TaskManager.TaskState CheckFingerGuideTask;

    private int gameTotal = 0;

    /// <summary>
    /// 穿插广告的游戏次数
    /// </summary>
    private int insertVideoGameNum = 0;

    /// <summary>
    /// 游戏状态
    /// </summary>
    public GameState GameState
    {
        get { return _gameState; }

        // Every assignment, even of the same state, sends the change event and reruns the enter
        // logic.
        private set
        {
            _gameState = value;
            RefreshGameState();
        }
    }

    /// <summary>
    /// 更改游戏状态
    /// </summary>
    /// <param name="state"></param>
    public void ChangeState(GameState state)
    {
        GameState = state;
    }

    /// <summary>
    /// 刷新游戏状态
    /// </summary>
    private void RefreshGameState()
    {
        // Listeners are notified before this manager's own state work runs.
        EventManager.Call("OnGameStateChange", _gameState);
        switch (GameState)
        {
            case GameState.Ready:
            {
                OnGameReady();
                break;
            }
            case GameState.Gameing:
            {
                OnGameing();
                break;
            }
            case GameState.End:
            {
                OnGameEnd();
                break;
            }
        }
    }

    /// <summary>
    /// 游戏准备阶段
    /// </summary>
    private void OnGameReady()
    {
        UIManager.getInstance.Close<BattleUI>();
        UIManager.getInstance.Open<MainUI>();
        
        CheckFingerGuide();
    }

    /// <summary>
    /// 游戏中阶段
    /// </summary>
    private void OnGameing()
    {
        SDKManager.LogEvent("entergame", string.Empty);

        // The guide task is stopped only while it is running and not paused; otherwise the
        // reference is kept.
        if (CheckFingerGuideTask != null && CheckFingerGuideTask.Running &&
            !CheckFingerGuideTask.Paused)
        {
            CheckFingerGuideTask.Stop();
            CheckFingerGuideTask = null;
        }

        IsCheckFingerGuide = false;
        //当开始进入游戏关闭手指教程动画
        EventManager.Call("ShowFingerGuide", false);
        //当开始进入游戏时关闭主页ui
        UIManager.getInstance.Close<MainUI>();
        //打开游戏ui
        UIManager.getInstance.Open<BattleUI>();
        //玩家开始游戏
        PlayerControl.Instance.StartGame();
        //开始游戏音效
        SoundManager.getInstance.PlaySound(SoundName.StartGame);
    }

    /// <summary>
    /// 游戏结束阶段
    /// </summary>
    private void OnGameEnd()
    {
        //增加游戏次数
        PlayerInfo.getInstance.SendReward(ItemType.GameTotal, 1, false);
        // Counts games played since the last interstitial; ShowInsertVideo resets it.
        insertVideoGameNum++;
    }

    /// <summary>
    /// 展示插屏广告
    /// </summary>
    public void ShowInsertVideo()
    {
        //插屏广告开关
        if (GameConfig.IsInsertVideoOpen)
        {
            var totalNum = PlayerInfo.getInstance.GetItemType(ItemType.GameTotal);
            
            // No ads before the total number of games reaches the opening threshold.
            if (totalNum >= GameConfig.InsertOpenNum)
            {
                var adInterval=0;
                // Each range is (min, max], with min excluded and max included. When ranges
                // overlap, the last match wins. With no match adInterval stays 0, so an ad shows
                // every time this is called.
                foreach (var item in GameConfig.DicInsertVideoConfig)
                {
                    if (totalNum > item.Key[0] && totalNum <= item.Key[1])
                    {
                        adInterval = item.Value;
                    }
                }
                
                // Example: required count 3 and counter 3 shows the ad and restarts the count.
                if (insertVideoGameNum >= adInterval)
                {
                    insertVideoGameNum = 0;
                    SDKManager.ShowInsertVideo();
                }
            }
        }
    }
    

    /// <summary>
    /// 检测是否展示手指动画
    /// </summary>
    private void CheckFingerGuide()
    {
        // The finger guide is scheduled only when the saved flag is true.
        if (PlayerPrefsTools.GetData("IsShowGuideAnimation", false))
        {
            CheckFingerGuideTask = TaskManager.CreateTask(YieldCheckFingerGuide());
            CheckFingerGuideTask.Start();
        }
    }

    /// <summary>
    /// 检测协程
    /// </summary>
    /// <returns></returns>
    private IEnumerator YieldCheckFingerGuide()
    {
        yield return new WaitForSeconds(GameConfig.CheckFingerGuideTime);
        StartCheckFingerGuide();
    }

    private void StartCheckFingerGuide()
    {
         IsCheckFingerGuide = true;
         EventManager.Call("ShowFingerGuide", true);
    }
}
