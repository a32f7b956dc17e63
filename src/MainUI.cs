/*
 * Runs the main menu: settings toggles, gold and diamond labels, the experience bar, three skill
 * items, a coin fly-in effect and a pointing finger hint. Event handlers are registered in
 * OnActive and removed in OnDisActive, so they fire only while the view is active. Open branches
 * on a stored flag: when it is true the full menu is refreshed and Start is locked for a short
 * cooldown, otherwise only the skip button is visible. Experience gains run through
 * OnShowAddExpAni, which animates the bar, then applies the experience and may open
 * LevelUpRewardUI.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Tween;
using System.Collections.Generic;
using DG.Tweening;

public class MainUI : UIBase {

    Button btnSetting;
    Button btnStartGame;

    TweenScale groupSetting;
    /// <summary>
    /// Index 0 is the On marker and index 1 the Off marker; both arrays are always set to opposite
    /// states.
    /// </summary>
    GameObject[] objVibration = new GameObject[2];
    GameObject[] objSound = new GameObject[2];

    Button btnSound;
    Button btnVibration;

    Text lblGoldValue;
    Text lblDiamondValue;

    Transform groupGold;
    TweenScale twnGoldScale;

    Transform groupDiamond;
    Button btnSkin;

    Image picLevelSliderValue;
    Text lblPlayerCurrLevel;
    Text lblPlayerNextLevel;
    Transform goldAnimation;
    GoldAnimation picGoldTemp;
    Button btnAddGold;
    TweenPosition picFinger;

    /// <summary>
    /// Filled from children SkillItem1 to SkillItem3; its indices match the keys of dicFingerPos.
    /// </summary>
    PlayerSkillItem[] playerSkillItemArray = new PlayerSkillItem[3];

    Button btnSkip;
    public MainUI()
    {

    }

    protected override void InitView()
    {
        base.InitView();
        btnSetting = GetChildElement<Button>("btnSetting").SetBtnFunc(OnBtnSettingClick);
        btnStartGame = GetChildElement<Button>("btnStartGame").SetBtnFunc(OnBtnStartGameClick);
        // The settings panel and its two buttons are looked up under btnSetting's transform, not
        // the view root.
        groupSetting = GameTool.FindObj<TweenScale>(btnSetting.transform, "GroupSetting");
        btnSound = GameTool.FindObj<Button>(groupSetting.transform, "btnSound").SetBtnFunc(OnBtnSoundClick);
        btnVibration = GameTool.FindObj<Button>(groupSetting.transform, "btnVibration").SetBtnFunc(OnBtnVibrationClick);

        objVibration[0] = GetChildElement<Transform>("VibrationOn").gameObject;
        objVibration[1] = GetChildElement<Transform>("VibrationOff").gameObject;
        objSound[0] = GetChildElement<Transform>("SoundOn").gameObject;
        objSound[1] = GetChildElement<Transform>("SoundOff").gameObject;
        groupGold = GetChildElement<Transform>("GroupGold");
        groupDiamond = GetChildElement<Transform>("GroupDiamond");
        lblGoldValue = GameTool.FindObj<Text>(groupGold, "lblValue");
        lblDiamondValue = GameTool.FindObj<Text>(groupDiamond, "lblValue");
        twnGoldScale = GameTool.FindObj<TweenScale>(groupGold, "picIcon");
        picLevelSliderValue = GetChildElement<Image>("picLevelSliderValue");
        lblPlayerCurrLevel = GetChildElement<Text>("lblNowLevel");
        lblPlayerNextLevel = GetChildElement<Text>("lblNextLevel");
        picFinger = GetChildElement<TweenPosition>("picFinger");
        for (int i = 0; i < playerSkillItemArray.Length; i++)
        {
            playerSkillItemArray[i] = GetChildElement<PlayerSkillItem>("SkillItem" + (i + 1));
        }

        btnSkin = GetChildElement<Button>("btnSkin").SetBtnFunc(OnBtnSkinClick);
        goldAnimation = GetChildElement<Transform>("GoldAnimation");
        picGoldTemp = GetChildElement<GoldAnimation>("picGoldTemp");
        btnAddGold = GameTool.FindObj<Button>(groupGold, "btnAdd").SetBtnFunc(OnBtnAddGoldClick);
        btnSkip = GetChildElement<Button>("btnSkip").SetBtnFunc(OnBtnSkipClick);
    }

    protected override void OnActive()
    {
        base.OnActive();
        // Each Add here has a matching Remove in OnDisActive, which keeps these handlers from
        // running while the view is inactive.
        EventManager.Add("ON_GAME_TIMER", OnGameTimer);
        EventManager.Add("ItemNumChange", OnItemNumChange);
        EventManager.Add("ShowGoldAnimation", ShowGoldAnimation);
        EventManager.Add("ShowFingerGuide", ShowFingerGuide);
    }

    protected override void OnDisActive()
    {
        base.OnDisActive();
        EventManager.Remove("ON_GAME_TIMER", OnGameTimer);
        EventManager.Remove("ItemNumChange", OnItemNumChange);
        EventManager.Remove("ShowGoldAnimation", ShowGoldAnimation);
        EventManager.Remove("ShowFingerGuide", ShowFingerGuide);
    }

    protected override void Open()
    {
        base.Open();

        btnAddGold.gameObject.SetActive(SDKManager.IsEnabledAd(ADTrigger.AddGold));
        btnSkin.gameObject.SetActive(SDKManager.IsEnabledAd(ADTrigger.GetSkin));


        //新手引导
        if (PlayerPrefsTools.GetData("IsShowGuideAnimation", false))
        {
            // picGoldTemp is only a clone template and is hidden here; ShowGoldAnimation turns it
            // on while cloning.
            btnSkip.gameObject.SetActive(false);
            picGoldTemp.gameObject.SetActive(false);
            playerSkillItemArray[0].RefreshUI(PlayerSkillType.TriggerTotal);
            playerSkillItemArray[1].RefreshUI(PlayerSkillType.Distance);
            playerSkillItemArray[2].RefreshUI(PlayerSkillType.OffLine);

            // Only the gold label is refreshed here; OnShowAddExpAni(0) sets the bar and level
            // labels directly without animation.
            OnItemNumChange(ItemType.Gold);
            OnShowAddExpAni(0);
            //领取免费等级升级
            CheckSkillFreeLevelUp();

            // Start is locked until YieldStartGame re-enables it after StartGameCD seconds; a
            // still-running earlier countdown is stopped first so only one task unlocks it.
            btnStartGame.interactable = false;
            if (startGameCd != null && !startGameCd.Paused && startGameCd.Running)
            {
                startGameCd.Stop();
                startGameCd = null;
            }
            startGameCd = TaskManager.CreateTask(YieldStartGame());
            startGameCd.Start();

            // Any child whose name contains btnSkip is hidden and the rest shown; the else branch
            // does the reverse.
            for (int i = 0; i < this.transform.childCount; i++)
            {
                Transform child = this.transform.GetChild(i);
                child.gameObject.SetActive(!child.name.Contains("btnSkip"));
            }
        }
        else
        {
            for (int i = 0; i < this.transform.childCount; i++)
            {
                Transform child = this.transform.GetChild(i);
                child.gameObject.SetActive(child.name.Contains("btnSkip"));
            }
        }
    }

    IEnumerator YieldStartGame()
    {

        yield return new WaitForSeconds(StartGameCD);
        btnStartGame.interactable = true;
    }


    /// <summary>
    /// Seconds that btnStartGame stays disabled after Open.
    /// </summary>
    private float StartGameCD = 1;//开始游戏的等待时间
    private TaskManager.TaskState startGameCd;
    // 设置面板的状态
    private bool settingActive = false;
    /// <summary>
    /// Opening happens only while the panel is inactive and closing only while it is active, so
    /// repeated sets are ignored; closing plays the scale tween backwards and hides the panel at
    /// its end, while the flag changes at once. A true set during that closing tween is ignored
    /// because the panel is still active.
    /// </summary>
    public bool SettingActive
    {
        get { return settingActive; }
        set
        {
            if (value && !groupSetting.gameObject.activeSelf)
            {
                settingActive = true;
                groupSetting.gameObject.SetActive(true);
                // Markers are synced from SoundManager each time the panel opens.
                objVibration[0].gameObject.SetActive(SoundManager.getInstance.IsVibrate);
                objVibration[1].gameObject.SetActive(!SoundManager.getInstance.IsVibrate);
                objSound[0].gameObject.SetActive(SoundManager.getInstance.IsSound);
                objSound[1].gameObject.SetActive(!SoundManager.getInstance.IsSound);
            }
            else if (!value && groupSetting.gameObject.activeSelf)
            {
                settingActive = false;
                groupSetting.PlayBackwards(() =>
                {
                    groupSetting.gameObject.SetActive(false);
                });
            }

        }
    }

    #region  Button Event 


    private void OnBtnSettingClick()
    {
        SettingActive = !SettingActive;
    }

    private void OnBtnSoundClick()
    {
        // Flips the stored setting, then shows the matching marker from the new value.
        SoundManager.getInstance.IsSound = !SoundManager.getInstance.IsSound;
        objSound[0].gameObject.SetActive(SoundManager.getInstance.IsSound);
        objSound[1].gameObject.SetActive(!SoundManager.getInstance.IsSound);
    }

    private void OnBtnVibrationClick()
    {
        SoundManager.getInstance.IsVibrate = !SoundManager.getInstance.IsVibrate;
        objVibration[0].gameObject.SetActive(SoundManager.getInstance.IsVibrate);
        objVibration[1].gameObject.SetActive(!SoundManager.getInstance.IsVibrate);
    }

    private void OnBtnStartGameClick()
    {
        GameManager.Instance.ChangeState(GameState.Gameing);
    }

    private void OnBtnSkinClick()
    {
        UIManager.getInstance.Open<SkinUI>();
    }

    private void OnBtnAddGoldClick()
    {
        UIManager.getInstance.Open<GetGoldUI>();
    }

    /// <summary>
    /// 跳过新手引导
    /// </summary>
    private void OnBtnSkipClick()
    {
        SDKManager.LogEvent("skipguide", string.Empty);
        GameApp.Instance.SkipGuideAnimation();
    }
    #endregion

    #region  Event

    private void OnGameTimer(object v)
    {
    }

    private void OnItemNumChange(object v)
    {
        // v must be a boxed ItemType; any other item type leaves both labels unchanged.
        switch ((ItemType)v)
        {
            case ItemType.Diamond:
                lblDiamondValue.text = GameTool.GoldToString(PlayerInfo.getInstance.GetItemType(ItemType.Diamond));
                break;
            case ItemType.Gold:
                lblGoldValue.text = GameTool.GoldToString(PlayerInfo.getInstance.GetItemType(ItemType.Gold));
                break;
            default:
                break;
        }
    }

    Sprite goldSprite;
    List<GoldAnimation> listPoolGoldAni = new List<GoldAnimation>();
    public void ShowGoldAnimation(object v)
    {

        // v must be a boxed double. One coin per 500 gold, clamped to 1..10 and truncated: 3000
        // gives 6 coins, 200 gives 1, 12000 gives 10.
        double value = (double)v / 500;
        if (value < 1)
        {
            value = 1;
        }
        else if (value > 10)
        {
            value = 10;
        }
        goldSprite = twnGoldScale.GetComponent<Image>().sprite;
        // The template is activated so clones made from it start active; the coroutine hides it
        // again after the last coin.
        picGoldTemp.gameObject.SetActive(true);
        TaskManager.CreateTask(YieldShowGoldAnimation((int)value)).Start();
    }

    IEnumerator YieldShowGoldAnimation(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GoldAnimation picGold = null;
            // Coins are pooled by index: missing ones are cloned from picGoldTemp and kept,
            // existing ones are reactivated and sent from the centre again.
            if (i >= listPoolGoldAni.Count)
            {
                picGold = Instantiate(picGoldTemp);
                picGold.transform.SetParent(goldAnimation);
                picGold.transform.localScale = Vector3.one;
                picGold.transform.localPosition = Vector3.zero;
                // SetAsFirstSibling draws each new coin behind the earlier ones under
                // goldAnimation.
                picGold.transform.SetAsFirstSibling();
                picGold.StartMove(twnGoldScale.transform.position, OnAnimationComplete);
                listPoolGoldAni.Add(picGold);
            }
            else
            {
                picGold = listPoolGoldAni[i];
                picGold.gameObject.SetActive(true);
                picGold.transform.SetAsFirstSibling();
                picGold.transform.localPosition = Vector3.zero;
                listPoolGoldAni[i].StartMove(twnGoldScale.transform.position, OnAnimationComplete);
            }
            if (i == (count - 1))
            {
                picGoldTemp.gameObject.SetActive(false);
            }
            // Coins leave 0.1 s apart.
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Each arriving coin restarts the gold icon's scale pulse and deactivates itself so the pool
    /// can reuse it.
    /// </summary>
    private void OnAnimationComplete(GameObject obj)
    {
        twnGoldScale.OnReset();
        twnGoldScale.PlayForward();
        obj.SetActive(false);
    }

    /// <summary>
    /// The flag is cleared before opening, so one level-up opens LevelUpRewardUI only once.
    /// </summary>
    private void CheckPlayerLevelUp()
    {
        if (PlayerInfo.PlayerIsLevelUp)
        {
            PlayerInfo.PlayerIsLevelUp = false;
            UIManager.getInstance.Open<LevelUpRewardUI>();
        }
    }

    /// <summary>
    /// 所有技能是否升级
    /// </summary>
    public bool IsSkillGoldLevelUp
    {
        // True as soon as any skill item reports IsCanGoldLevelUp.
        get
        {
            bool flag = false;
            for (int i = 0; i < playerSkillItemArray.Length; i++)
            {
                if (playerSkillItemArray[i].IsCanGoldLevelUp)
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }
    }
    public void OnShowAddExpAni(double addExp)
    {
        // Positive amounts animate and then apply experience; zero or negative amounts only redraw
        // the bar and labels from PlayerInfo.
        if (addExp > 0)
        {

            // At IsMaxLevel the bar just fills toward the new ratio over one second, and AddExp is
            // not called in this branch.
            if (PlayerInfo.PlayerDataModule.GetCurrData.IsMaxLevel)
            {
                float p = (float)((PlayerInfo.getInstance.CurrExp + addExp) / PlayerInfo.PlayerDataModule.GetCurrData.DataTemp.Exp);
                picLevelSliderValue.DOFillAmount(p, 1f);
            }
            else
            {

                // Crossing a level splits the 0.5 s tween by experience share. E.g. need 100, have
                // 80, add 50: allExp 20, per 0.4, so the bar fills in 0.2 s, then OnPlayerLevelUp
                // draws the 30 remaining over 0.3 s and applies all 50.
                if ((PlayerInfo.getInstance.CurrExp + addExp) >= PlayerInfo.PlayerDataModule.GetCurrData.DataTemp.Exp)
                {
                    double allExp = PlayerInfo.PlayerDataModule.GetCurrData.DataTemp.Exp - PlayerInfo.getInstance.CurrExp; //当前升级的经验
                    float per = (float)(allExp / addExp);//当前升级的经验比率
                    //当前升级的经验比率 乘0.5 计算出升级的时间值
                    float timeValue = 0.5f * per;
                    picLevelSliderValue.DOFillAmount(1, timeValue).OnComplete(() =>
                    {
                        OnPlayerLevelUp(addExp - allExp, (0.5f - timeValue), addExp);
                    });


                }
                else
                {
                    // Without a level crossing the bar goes to the new ratio over 0.5 s;
                    // experience is applied only after the tween ends.
                    float p2 = (float)(PlayerInfo.getInstance.CurrExp + addExp) / PlayerInfo.PlayerDataModule.GetCurrData.DataTemp.Exp;
                    picLevelSliderValue.DOFillAmount(p2, 0.5f).OnComplete(()=>
                    {
                        AddExp(addExp);//add玩家经验
                    });
                }
            }
        }
        else
        {
            picLevelSliderValue.fillAmount = PlayerInfo.getInstance.ExpValue;
            lblPlayerCurrLevel.text = PlayerInfo.getInstance.CurrLevel.ToString();
            lblPlayerNextLevel.text = PlayerInfo.getInstance.NextLevel.ToString();
        }
    }

    /// <summary>
    /// 玩家经验条升级
    /// </summary>
    /// <param name="addExp"></param>
    /// <param name="timeValue"></param>
    private void OnPlayerLevelUp(double addExp,float timeValue, double allAddExp)
    {
        
        // The remainder is measured against the next level's Exp, and only this one level boundary
        // is animated.
        float p = (float)addExp / PlayerInfo.PlayerDataModule.GetNextData.DataTemp.Exp;
        picLevelSliderValue.fillAmount = 0;
        picLevelSliderValue.DOFillAmount(p, timeValue).OnComplete(()=>
        {
            AddExp(allAddExp);//add玩家经验
        });
        // The labels move up one level at once, before AddExp applies the experience after the
        // tween.
        lblPlayerCurrLevel.text = PlayerInfo.getInstance.NextLevel.ToString();
        lblPlayerNextLevel.text = (PlayerInfo.getInstance.NextLevel+1).ToString();
    }


    /// <summary>
    /// Receives the full amount, including any part already drawn past the level boundary, then
    /// checks for a pending level-up.
    /// </summary>
    private void AddExp(double addExp)
    {
        PlayerInfo.getInstance.Cost(ItemType.Exp, addExp);
        CheckPlayerLevelUp();
    }

    List<PlayerSkillType> listSkillType = new List<PlayerSkillType>()
    {
        PlayerSkillType.Distance,
        PlayerSkillType.OffLine,
        PlayerSkillType.TriggerTotal
    };

    /// <summary>
    /// 移动小手提示
    /// </summary>
    /// <param name="o"></param>
    public void ShowFingerGuide(object o)
    {
        // A null argument reads GameManager.IsCheckFingerGuide; otherwise o must be a boxed bool.
        bool flag;
        if(o==null)
        {
            flag =GameManager.IsCheckFingerGuide;
        }
        else
        {
            flag =(bool)o;
        }

        if (flag)
        {
            int skillIndex = -1;
            // The loops don't break, so the last matching item wins: gold-upgradable items first,
            // then items that can merely level up; if none match, the finger is hidden.
            for (int i = 0; i < playerSkillItemArray.Length; i++)
            {
                if (playerSkillItemArray[i].IsCanGoldLevelUp)
                {
                    skillIndex = i;
                }
            }

            if (skillIndex == -1)
            {
                for (int i = 0; i < playerSkillItemArray.Length; i++)
                {
                    if (playerSkillItemArray[i].IsCanLevelUp)
                    {
                        skillIndex = i;
                    }
                }
            }

            if (skillIndex == -1)
            {
                flag = false;
            }
            else if (fingerPointIndex != skillIndex)
            {
                // The tween restarts only when the target item changes, e.g. index 2 moves from
                // (337,400) to (337,500); the same target keeps its running tween.
                fingerPointIndex = skillIndex;
                picFinger.from = dicFingerPos[skillIndex];
                picFinger.to = new Vector3(dicFingerPos[skillIndex].x, dicFingerPos[skillIndex].y + 100, 0);
                picFinger.OnReset();
                picFinger.PlayForward();
            }
        }
        picFinger.gameObject.SetActive(flag);
    }

    /// <summary>
    /// Finger start positions keyed by skill item index 0 to 2.
    /// </summary>
    Dictionary<int, Vector3> dicFingerPos = new Dictionary<int, Vector3>()
    {
        { 0,new Vector3(-296,400,0) },
        { 1,new Vector3(19,400,0) },
        { 2,new Vector3(337,400,0) }
    };

    /// <summary>
    /// -1 means no item is pointed at yet, so the first valid target always restarts the tween.
    /// </summary>
    int fingerPointIndex = -1;
    /// <summary>
    /// 领取技能免费升级
    /// </summary>
    public void CheckSkillFreeLevelUp()
    {
        // When no item can gold level up, exactly one random item (0 to 2, upper bound exclusive)
        // is marked free and the others are cleared; the finger hint is refreshed in either case.
        if (!IsSkillGoldLevelUp)
        {
            int index = Random.Range(0, playerSkillItemArray.Length);
            for (int i = 0; i < playerSkillItemArray.Length; i++)
            {
                playerSkillItemArray[i].SetFree(index == i);
            }
        }

        ShowFingerGuide(null);
    }
    #endregion

}
