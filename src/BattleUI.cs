/*
 * Drives the in-run battle HUD and the end-of-run payout sequence. While active it listens to
 * EventManager events to update the hit counter, distance label and golden indicators, and Open
 * calls the same handlers once with null so the display matches the current state. Coins earned
 * during play fly from a world point to the total label, which counts up as each coin lands and
 * hides after a fade. When the game state becomes End, a task tallies every collected obstacle,
 * then closes this view and opens GameResultUI; returning to Ready stops that task if it is still
 * running.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Tween;
using UnityEngine;
using UnityEngine.UI;

public class BattleUI : UIBase
{

    private Text lblTriggerInfo;
    private Text lblTotalGold;
    private Text lblDistance;
    /// <summary>
    /// Five golden indicator images, filled in InitView from the children picGoldenSlider1 to
    /// picGoldenSlider5; RefreshGoldenValue decides how many are visible.
    /// </summary>
    private Image[] picGoldenSliderArray = new Image[5];

    private GameObject objGuide;
    private GameObject groupShowTime;

    private Text lblResultGold;
    private RectTransform goldAnimation;
    private TweenScale goldTweenScale;
    private TweenScale resultGoldTwnScale;
    private TweenPosition resultGoldTwnPos;
    private TweenColor twnColDistance;
    /// <summary>
    /// Handle of the end-of-run PlayTween task, kept so that entering Ready can stop it.
    /// </summary>
    private TaskManager.TaskState tweenTask;

    /// <summary>
    /// Running sum behind the coin-flight label; ShowGoldAnimation adds to it before the coins
    /// land, and the End state resets it to zero.
    /// </summary>
    private double totalGold = 0f;
    protected override void InitView()
    {
        base.InitView();

        lblTriggerInfo = GetChildElement<Text>("lblTriggerInfo");
        lblTotalGold = GetChildElement<Text>("lblTotalGold");
        lblDistance = GetChildElement<Text>("lblDistance");
        objGuide = GetChildElement<Transform>("picGuide").gameObject;
        groupShowTime = GetChildElement<Transform>("GroupShowTime").gameObject;
        goldAnimation = GetChildElement<RectTransform>("GoldAnimation");
        // The total label's own TweenScale gives the pulse played on each coin landing.
        goldTweenScale = lblTotalGold.GetComponent<TweenScale>();

        lblResultGold = GetChildElement<Text>("lblResultGold");
        resultGoldTwnScale = lblResultGold.GetComponent<TweenScale>();
        resultGoldTwnPos = lblResultGold.GetComponent<TweenPosition>();
        twnColDistance = lblDistance.GetComponent<TweenColor>();

        // Array index i maps to the child name suffix i + 1, so index 0 finds picGoldenSlider1.
        for (int i = 0; i < picGoldenSliderArray.Length; i++)
        {
            picGoldenSliderArray[i] = GetChildElement<Image>("picGoldenSlider" + (i + 1));
        }
    }
    protected override void OnActive()
    {
        base.OnActive();
        // Each subscription here has a matching Remove in OnDisActive, so these handlers fire only
        // while the view is active.
        EventManager.Add("OnTriggerObs", RefreshTrigger);
        EventManager.Add("OnGameStateChange", OnGameStateChange);
        EventManager.Add("ActorStateChange", OnActorStateChange);
        EventManager.Add("PlayerDistanceChange", RefreshDistance);
        EventManager.Add("RefreshGoldenObsValue", RefreshGoldenValue);
    }
    protected override void OnDisActive()
    {
        base.OnDisActive();
        EventManager.Remove("OnTriggerObs", RefreshTrigger);
        EventManager.Remove("OnGameStateChange", OnGameStateChange);
        EventManager.Remove("ActorStateChange", OnActorStateChange);
        EventManager.Remove("PlayerDistanceChange", RefreshDistance);
        EventManager.Remove("RefreshGoldenObsValue", RefreshGoldenValue);
    }
    protected override void Open()
    {
        base.Open();
        // None of these handlers read their argument, so passing null simply syncs the labels with
        // the current game and player state.
        OnGameStateChange(null);
        RefreshTrigger(null);
        OnActorStateChange(null);

        RefreshGoldenValue(null);
        // Hides the result total and rewinds its position tween so the next payout starts from the
        // initial pose.
        lblResultGold.gameObject.SetActive(false);
        resultGoldTwnPos.OnReset();
    }


    #region
    private void RefreshTrigger(object value)
    {
        // The rich-text size tag enlarges only the current hit count; 3 hits of 10 render as a
        // large 3 followed by /10.
        lblTriggerInfo.text = string.Format("<size=63>{0}</size>/{1}", PlayerControl.Instance.TriggerCount, PlayerInfo.TriggerTotal);
    }

    private void OnGameStateChange(object value)
    {
        switch (GameManager.Instance.GameState)
        {
            case GameState.Ready:
                // Stops the payout only while it is running and not paused, then drops the handle.
                if (tweenTask != null && tweenTask.Running && !tweenTask.Paused)
                {
                    tweenTask.Stop();
                    tweenTask = null;
                }
                break;
            case GameState.Gameing:
                break;
            case GameState.End:
                // Starts the payout and clears the in-play coin total and its label, so coins in
                // the next run count from zero.
                tweenTask = TaskManager.CreateTask(PlayTween());
                tweenTask.Start();
                totalGold = 0f;
                lblTotalGold.text = string.Empty;
                break;
        }
    }

    private void OnActorStateChange(object v)
    {
        // Back schedules a hide of the distance label timed to its color tween and restarts that
        // tween; Action clears and shows the label. In every case the distance text is then
        // refreshed.
        if (PlayerControl.Instance.ActorState == ActorState.Back)
        {
            TaskManager.CreateTask(YieldCloseDistance()).Start();
            twnColDistance.OnReset();
            twnColDistance.PlayForward();
        }
        else if (PlayerControl.Instance.ActorState == ActorState.Action)
        {
            lblDistance.text = string.Empty;
            lblDistance.gameObject.SetActive(true);
        }
        RefreshDistance(null);
    }

    private IEnumerator YieldCloseDistance()
    {
        // Waits exactly the color tween's duration, so the label disappears when its fade ends.
        yield return new WaitForSeconds(twnColDistance.duration);
        lblDistance.gameObject.SetActive(false);
    }
    private void RefreshDistance(object v)
    {
        // The distance is truncated, not rounded: 12.7 shows as 12m.
        lblDistance.text = (int)PlayerControl.Instance.MoveDistance + "m";
    }

    public void OnGuideActive(bool active)
    {
        objGuide.SetActive(active);
    }
    #endregion

    /// <summary>
    /// 崩溃金币
    /// </summary>
    IEnumerator PlayTween()
    {
        // This local sum is separate from the totalGold field and feeds only lblResultGold.
        double totalGold = 0f;
        double price = 0;

        lblResultGold.text = string.Empty;
        lblResultGold.gameObject.SetActive(true);

        int triggerCount = PlayerControl.Instance.listTriggerObs.Count;
        float time;
        float timeValue = 0f;
        // Pacing scales with the hit count: time is each item's tween length, and items start time
        // * timeValue apart. With 25 hits, time is 9/25 = 0.36 s and the gap is 0.144 s; with 4
        // hits, time is 0.5 s and the gap is 0.4 s.
        if (triggerCount >= 20)
        {
            time = 9f / triggerCount;
            timeValue = 0.4f;
        }
        else if (triggerCount >= 10)
        {
            time = 6f / triggerCount;
            timeValue = 0.5f;
        }
        else if (triggerCount >= 5)
        {
            time = 3f / triggerCount;
            timeValue = 0.8f;
        }
        else
        {
            time = 2f / triggerCount;
            timeValue = 0.8f;
        }
        PlayerControl.Instance.listTriggerObs.Sort(ListTriggerObsSort);
        // Collects both the spawned labels and the obstacle models, so all of them are despawned
        // together after the last item.
        List<GameObject> listPool = new List<GameObject>();
        for (int i = 0; i < triggerCount; i++)
        {
            Text tweenText = PoolManager.Spawn<Text>("TweenText", "Prefab/UI/Item/", Vector3.zero, this.transform);
            tweenText.transform.localPosition = Vector3.zero;
            price = PlayerControl.Instance.listTriggerObs[i].DataTemp.Price;
            // Golden hits multiply the base price by GoldenValue; a price of 100 with a
            // GoldenValue of 3 adds 300.
            if (PlayerControl.Instance.listTriggerObs[i].IsGolden)
            {
                price *= PlayerControl.Instance.listTriggerObs[i].DataTemp.DataTemp.GoldenValue;
            }
            tweenText.text = "+$" + GameTool.GoldToString(price);
            TweenPosition twnPos = tweenText.GetComponent<TweenPosition>();
            twnPos.OnReset();
            twnPos.duration = time;
            twnPos.PlayForward();

            TweenColor twnCo = tweenText.GetComponent<TweenColor>();
            twnCo.OnReset();
            twnCo.duration = time;
            twnCo.PlayForward();
            listPool.Add(tweenText.gameObject);

            ObsDataItem obsData = PlayerControl.Instance.listTriggerObs[i].DataTemp;
            // Spawns a model of the hit obstacle at the result point with its effect off, then
            // grows it from zero scale to 0.7 using the label's TweenScale duration and curve, so
            // the model and the label pop in together.
            ObsBase obs =
                PoolManager.Spawn<ObsBase>(obsData.DataTemp.PrefabName, "Prefab/Game/Obs/", Vector3.zero, MapControl.Instance.ResultPoint);
            obs.Effect.SetActive(false);
            obs.transform.localPosition = new Vector3(0, -0.7f, 0);
            obs.transform.localEulerAngles = new Vector3(0, -45, 0);
            obs.transform.localScale = Vector3.zero;
            TweenScale twnSca = tweenText.GetComponent<TweenScale>();
            obs.transform.DOScale(0.7f, twnSca.duration).SetEase(twnSca.AnimationCurve);

            totalGold += price;
            listPool.Add(obs.gameObject);
            lblResultGold.text = "$" + GameTool.GoldToString(totalGold);
            resultGoldTwnScale.OnReset();
            resultGoldTwnScale.PlayForward();
            // 音效
            SoundManager.getInstance.PlaySound(SoundName.ResultGetGold);

            PoolManager.Spawn<Transform>("Spatter", "Prefab/Effect/", tweenText.transform.position, transform);

            // The last item waits its full tween time so its animation finishes before the pooled
            // objects are despawned; earlier items wait only the shortened gap.
            if (i + 1 == triggerCount)
            {
                yield return new WaitForSeconds(time);
            }
            else
            {
                yield return new WaitForSeconds(time * timeValue);
            }
        }
        for (int i = 0; i < listPool.Count; i++)
        {
            PoolManager.Despawn(listPool[i]);
        }
        listPool.Clear();
        // After the tally the result label plays its position tween; the extra 0.1 s lets it
        // finish before the view switches to GameResultUI.
        resultGoldTwnPos.PlayForward();
        yield return new WaitForSeconds(resultGoldTwnPos.duration + 0.1f);
        UIManager.getInstance.Close<BattleUI>();
        UIManager.getInstance.Open<GameResultUI>();
    }
    /// <summary>
    /// The sort key is ObsType * 100 plus 10 for golden, in ascending order. A golden type 1 item
    /// (110) comes before a plain type 2 item (200), and within one type plain items come before
    /// golden ones.
    /// </summary>
    private int ListTriggerObsSort(ObsBase a, ObsBase b)
    {
        int ia = (int)a.DataTemp.ObsType * 100;
        ia += a.IsGolden ? 10 : 0;

        int ib = (int)b.DataTemp.ObsType * 100;
        ib += b.IsGolden ? 10 : 0;
        return ia > ib ? 1 : ia == ib ? 0 : -1;
    }
    #region 金球索引
    private void RefreshGoldenValue(object v)
    {
        for (int i = 0; i < picGoldenSliderArray.Length; i++)
        {
            // Shows the first GoldenCount indicators. A count of 3 shows indices 0 to 2; a count
            // of 5 or more shows all of them, and 0 or less hides all.
            picGoldenSliderArray[i].gameObject.SetActive(i < PlayerControl.Instance.GoldenCount);
        }
    }
    #endregion

    #region 金币动画
    public void ShowGoldenView()
    {
        // Visibility follows PlayerControl's IsGoldenReward flag at the moment of the call.
        groupShowTime.SetActive(PlayerControl.Instance.IsGoldenReward);
    }
    #region
    /// <summary>
    /// goldIndex counts the landed coins of the latest call, while goldCount and GoldPrice describe
    /// how that call's gold was split; closeGoldTask is the pending hide of the total label.
    /// </summary>
    private int goldIndex = 0;
    /// <summary>
    /// Coin images are queued here once they land and are reused before any new one is built.
    /// </summary>
    private Queue<Image> listGoldAniPool = new Queue<Image>();
    private double GoldPrice = 0;
    private int goldCount = 0;
    private TaskManager.TaskState closeGoldTask;
    // 金币动画及金币数量
    public void ShowGoldAnimation(double gold, Vector3 pos)
    {
        goldIndex = 0;
        // The full amount is added at once; OnGoldMoveComplete subtracts the value of coins still
        // in flight, so the label counts up as they land.
        totalGold += gold;
        // One coin per 500 gold, at least 1 and at most 5. 1200 gold gives 2 coins of 600 each.
        goldCount = (int)(gold / 500f);
        if (goldCount > 5)
        {
            goldCount = 5;
        }
        else if (goldCount < 1)
        {
            goldCount = 1;
        }
        GoldPrice = gold / goldCount;
        // Converts the world hit point into goldAnimation's local UI space; every coin of this
        // call starts from that point.
        Vector2 centerPos = GameTool.WorldToUI(pos, goldAnimation);
        for (int i = 0; i < goldCount; i++)
        {
            Image goldImage;
            if (listGoldAniPool.Count > 0)
            {
                goldImage = listGoldAniPool.Dequeue();
                goldImage.gameObject.SetActive(true);
            }
            else
            {
                // New coins are built in code under goldAnimation with a fixed sprite, a 75x75
                // size, a GoldAnimation component and layer 5, which is Unity's built-in UI layer.
                goldImage = new GameObject("GoldAni").AddComponent<Image>();
                goldImage.transform.SetParent(goldAnimation);
                goldImage.transform.localScale = Vector3.one;
                goldImage.transform.localPosition = Vector3.zero;
                goldImage.sprite = ResourcesManager.GetSprite("U_zhujiemian_018");
                goldImage.rectTransform.sizeDelta = new Vector2(75, 75);
                goldImage.gameObject.AddComponent<GoldAnimation>();
                goldImage.gameObject.layer = 5;
            }
            goldImage.rectTransform.anchoredPosition = centerPos;
            GoldAnimation goldAni = goldImage.GetComponent<GoldAnimation>();
            goldAni.MoveXMin = 400;
            goldAni.MoveXMax = 500;
            goldAni.flyDuration = 0.5f;
            goldAni.height = 300;
            goldAni.count = 0;
            // Each coin flies to the total label and reports back through OnGoldMoveComplete.
            goldAni.StartMove(lblTotalGold.transform.position, OnGoldMoveComplete);
        }
    }

    /// <summary>
    /// Handles each landed coin: recycles it, updates the label, pulses it and restarts the hide
    /// timer. With totalGold at 2200 after a 1200 call split into 2 coins of 600, the first landing
    /// shows 2200 - 1 * 600 = 1600 and the second shows 2200.
    /// </summary>
    private void OnGoldMoveComplete(GameObject gold)
    {
        goldIndex++;
        gold.SetActive(false);
        listGoldAniPool.Enqueue(gold.GetComponent<Image>());
        if (goldIndex >= goldCount)
        {
            lblTotalGold.text = "$" + GameTool.GoldToString(totalGold);
        }
        else
        {
            lblTotalGold.text = "$" + GameTool.GoldToString(totalGold - (goldCount - goldIndex) * GoldPrice);
        }
        if (!lblTotalGold.gameObject.activeSelf)
        {
            lblTotalGold.gameObject.SetActive(true);
        }
        goldTweenScale.OnReset();
        goldTweenScale.PlayForward();
        // Stopping the previous timer means the label hides only after the fade that follows the
        // latest landing.
        if (closeGoldTask != null)
        {
            closeGoldTask.Stop();
        }
        closeGoldTask = TaskManager.CreateTask(YieldGoldTotalCloseTime());
        closeGoldTask.Start();
    }
    #endregion

    IEnumerator YieldGoldTotalCloseTime()
    {
        // Takes the label's TweenColor from group 1, then waits its delay plus duration before
        // hiding the label.
        TweenColor twn = GameTool.GetTweenByGroup<TweenColor>(lblTotalGold.transform, 1);
        twn.OnReset();
        twn.PlayForward();
        yield return new WaitForSeconds(twn.duration + twn.delay);
        lblTotalGold.gameObject.SetActive(false);
    }
    #endregion
}
