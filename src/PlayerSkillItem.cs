/*
 * Renders one skill upgrade card: the skill name, its current value, and either the gold price, a
 * free ad-based offer or a max-level notice. RefreshUI binds the card to a skill type and must run
 * before the event handlers, which read the bound data. Timer ticks are counted while gold covers
 * the price; once the count reaches GameConfig.FreeLevelUpCd, the next gold upgrade switches the
 * card to free. The click after that shows a video, and the level is granted when the video's
 * callback runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlayerSkillItem : UIBase
{
    // 技能等级提升
    private Button btnSkillLevelUp;
    private Text lblSkillName;
    private Text lblSkillValue;
    private Text lblLevelUpCost;
    private Image picIcon;
    private PlayerSkillDataItem playerSkillDataItem;
    [HideInInspector]
    public PlayerSkillType PlayerSkillType;
    private int freeTime = 0; // 免费倒计时 
    /// <summary>
    /// Set when the tick count reaches the cooldown; the next gold purchase turns it into isFree.
    /// </summary>
    private bool isPreFree = false;
    /// <summary>
    /// While set, a click shows a video instead of spending gold.
    /// </summary>
    private bool isFree = false;

    /// <summary>
    /// Cached by RefreshLevelUpCost and read by IsCanLevelUp.
    /// </summary>
    private bool isMaxLevel = false;
    /// <summary>
    /// Per skill, six hex colors in active/inactive pairs: name [0]/[1], value [2]/[3], cost
    /// [4]/[5]; read by SetBgColor.
    /// </summary>
    private Dictionary<PlayerSkillType, string[]> dicTextColor = new Dictionary<PlayerSkillType, string[]>()
    {
        {PlayerSkillType.TriggerTotal,new string[]{ "FFFFFFFF", "d8d8d8FF" ,"FEFC53FF","AEAEAEFF","D43E31FF","828282FF" } },
        {PlayerSkillType.Distance,new string[]{ "FFFFFFFF", "d8d8d8FF" ,"FEFC53FF","AEAEAEFF","D43E31FF","828282FF" } },
        {PlayerSkillType.OffLine,new string[]{ "FFFFFFFF", "d8d8d8FF" ,"FEFC53FF","AEAEAEFF","A62B9AFF","828282FF" } },
    };
    /// <summary>
    /// Per skill, sprite names in active/inactive pairs: icon [0]/[1] and button background
    /// [2]/[3].
    /// </summary>
    private Dictionary<PlayerSkillType, string[]> dicImageName = new Dictionary<PlayerSkillType, string[]>()
    {
        {PlayerSkillType.TriggerTotal,new string[]{"U_zhujiemian_03", "U_zhujiemian_015" ,"U_zhujiemian_06","U_zhujiemian_026" } },
        {PlayerSkillType.Distance,new string[]{ "U_zhujiemian_02", "U_zhujiemian_014" ,"U_zhujiemian_05","U_zhujiemian_026"} },
        {PlayerSkillType.OffLine,new string[]{ "U_zhujiemian_01", "U_zhujiemian_013" ,"U_zhujiemian_04","U_zhujiemian_026"}}
    };


    protected override void InitView()
    {
        base.InitView();
        btnSkillLevelUp = GetChildElement<Button>("picBg");
        lblSkillName = GetChildElement<Text>("lblSkillName");
        lblSkillValue = GetChildElement<Text>("lblSkillValue");
        lblLevelUpCost = GetChildElement<Text>("lblLevelUpCost");
        picIcon = GetChildElement<Image>("picIcon");
        GameTool.SetBtnFunc(btnSkillLevelUp, OnBtnSkillLevelUpClick);
    }

    protected override void OnActive()
    {
        base.OnActive();
        EventManager.Add("PlayerSkillLevelUp", OnPlayerSkillLevelUp);
        EventManager.Add("ItemNumChange", OnItemNumChange);
        EventManager.Add("ON_GAME_TIMER", ON_GAME_TIMER);
    }

    protected override void OnDisActive()
    {
        base.OnDisActive();
        EventManager.Remove("PlayerSkillLevelUp", OnPlayerSkillLevelUp);
        EventManager.Remove("ItemNumChange", OnItemNumChange);
        EventManager.Remove("ON_GAME_TIMER", ON_GAME_TIMER);
    }
    /// <summary>
    /// 刷新内容
    /// </summary>
    public void RefreshUI(PlayerSkillType playerSkillType)
    {
        // Stores the type, which the cost, free and ad-trigger logic later use to look up the
        // level and the data.
        playerSkillDataItem = PlayerInfo.PlayerSkillDataModule.GetData(playerSkillType);
        this.PlayerSkillType = playerSkillType;
        lblSkillName.text = playerSkillDataItem.DataTemp.SkillName;
        RefreshSkillValue();
    }
    /// <summary>
    /// 技能提升
    /// </summary>
    private void OnPlayerSkillLevelUp(object value)
    {
        PlayerSkillType type = (PlayerSkillType)value;
        // Every card receives each level-up event; only the card whose bound type matches
        // refreshes and asks MainUI to recheck free offers.
        if (playerSkillDataItem.PlayerSkillType == type)
        {
            RefreshSkillValue();
            UIManager.getInstance.GetView<MainUI>().CheckSkillFreeLevelUp();
        }
    }
    private void OnItemNumChange(object value)
    {
        ItemType type = (ItemType)value;
        // Only a change in gold can change whether the price is affordable.
        if (type == ItemType.Gold)
        {
            RefreshLevelUpCost();
        }
    }

    private void ON_GAME_TIMER(object v)
    {
        // 金币倒计时
        if (IsCanGoldLevelUp)
        {
            // Counts one tick per timer event while gold covers the price. With a cooldown of 60,
            // the 60th affordable tick sets isPreFree.
            freeTime++;
            if (freeTime >= GameConfig.FreeLevelUpCd)
            {
                isPreFree = true;
            }
        }
    }
    #region

    private void OnBtnSkillLevelUpClick()
    {
        // Logs an analytics event for the tapped skill before any upgrade is made.
        switch (PlayerSkillType)
        {
            case PlayerSkillType.Distance:
                SDKManager.LogEvent("lvlup2", string.Empty);
                break;
            case PlayerSkillType.OffLine:
                SDKManager.LogEvent("lvlup3", string.Empty);
                break;
            case PlayerSkillType.TriggerTotal:
                SDKManager.LogEvent("lvlup1", string.Empty);
                break;
        }

        if (isFree)        // 视频免费时
        {
            // The level is granted only inside the video callback, with isVideo true. The tick
            // counter is reset right after the call returns.
            SDKManager.ShowVideo(GetADTrigger, () =>
            {
                DoReward(true);
            });
            // 避免溢出
            isPreFree = false;
            freeTime = 0;
            // 购买了金币免费升级
            if (UIManager.getInstance.GetView<MainUI>().IsSkillGoldLevelUp)
            {
                // Puts the card back on gold pricing when MainUI's IsSkillGoldLevelUp is set.
                SetFree(false);
            }
        }
        else
        {
            // Spends gold through PlayerInfo; if the cooldown was already reached, the card then
            // switches to free.
            DoReward(false);
            // 金币免费
            if (isPreFree)
            {
                SetFree(true);
            }
        }
    }

    private void DoReward(bool isVideo)
    {
        PlayerInfo.getInstance.LevelUpPlayerSkill(playerSkillDataItem.PlayerSkillType, isVideo);
    }

    private void RefreshSkillValue()
    {
        // The unit suffix depends on the type, and OffLine is formatted as gold per /M. The cost
        // refresh that follows keeps both labels in step.
        switch (playerSkillDataItem.PlayerSkillType)
        {
            case PlayerSkillType.Distance:
                lblSkillValue.text = playerSkillDataItem.GetCurrData.SkillValue.ToString() + "米";
                break;
            case PlayerSkillType.OffLine:
                lblSkillValue.text = "$" + GameTool.GoldToString(playerSkillDataItem.GetCurrData.SkillValue) + "/M";
                break;
            case PlayerSkillType.TriggerTotal:
                lblSkillValue.text = playerSkillDataItem.GetCurrData.SkillValue.ToString() + "次撞击";
                break;
        }
        RefreshLevelUpCost();
    }


    /// <summary>
    /// 设置是否免费
    /// </summary>
    public void SetFree(bool isFree)
    {
        int currSkillLevel = PlayerInfo.getInstance.GetPlayerSkillLevel(PlayerSkillType);
        int maxLevel = PlayerInfo.PlayerSkillDataModule.GetData(PlayerSkillType).MaxLevel;
        // Does nothing at max level, so a maxed card cannot be made free; otherwise it stores the
        // flag and redraws the cost.
        if (currSkillLevel >= maxLevel)
        {
            return;
        }
        this.isFree = isFree;
        RefreshLevelUpCost();
    }

    /// <summary>
    /// 刷新技能量金币需求
    /// </summary>
    private void RefreshLevelUpCost()
    {
        int currSkillLevel = PlayerInfo.getInstance.GetPlayerSkillLevel(PlayerSkillType);
        int maxLevel = PlayerInfo.PlayerSkillDataModule.GetData(PlayerSkillType).MaxLevel;
        // Three display states are checked in order. Max level disables the button and clears
        // isFree; a free card with an available ad shows FREE; otherwise the price is shown. If
        // isFree is set but no ad is available, the card falls through to the gold display.
        isMaxLevel = currSkillLevel >= maxLevel;
        if (isMaxLevel)
        {
            isFree = false;
            btnSkillLevelUp.interactable = false;
            lblLevelUpCost.text = "最大等级";
            SetBgColor(false);
        }
        else if (isFree && SDKManager.IsEnabledAd(GetADTrigger))
        {
            lblLevelUpCost.text = "FREE";
            btnSkillLevelUp.interactable = true;
            SetBgColor(true);
        }
        else
        {
            lblLevelUpCost.text = "$" + GameTool.GoldToString(playerSkillDataItem.GetCurrData.LevelUpCost);
            // With 900 gold against a cost of 1000, the button is disabled and the inactive colors
            // are used.
            bool isMoneyEnabled = PlayerInfo.getInstance.GetItemType(ItemType.Gold) >= playerSkillDataItem.GetCurrData.LevelUpCost;
            btnSkillLevelUp.interactable = isMoneyEnabled;
            SetBgColor(isMoneyEnabled);
        }
    }

    public bool IsCanLevelUp
    {
        get
        {
            // The order matters: max level wins, a free card depends only on ad availability, and
            // otherwise affordability decides.
            if (isMaxLevel)
            {
                return false;
            }
            if (isFree)
            {
                return SDKManager.IsEnabledAd(GetADTrigger);
            }
            return IsCanGoldLevelUp;
        }
    }
    public bool IsCanGoldLevelUp
    {
        get
        {
            // Compares gold with the current level's cost and does not check max level.
            return PlayerInfo.getInstance.GetItemType(ItemType.Gold) >= playerSkillDataItem.GetCurrData.LevelUpCost;
        }
    }

    private void SetBgColor(bool isTrue)
    {
        // isTrue picks the active entry of each pair in the two tables; false picks the inactive
        // entry.
        string resName = isTrue ? dicImageName[PlayerSkillType][2] : dicImageName[PlayerSkillType][3];
        string iconRes = isTrue ? dicImageName[PlayerSkillType][0] : dicImageName[PlayerSkillType][1];
        picIcon.sprite = ResourcesManager.GetSprite(iconRes);
        btnSkillLevelUp.image.sprite = ResourcesManager.GetSprite(resName);

        Color color = isTrue ? GameTool.HexToColor(dicTextColor[PlayerSkillType][0]) : GameTool.HexToColor(dicTextColor[PlayerSkillType][1]);
        Color valueColor = isTrue ? GameTool.HexToColor(dicTextColor[PlayerSkillType][2]) : GameTool.HexToColor(dicTextColor[PlayerSkillType][3]);
        Color costColor = isTrue ? GameTool.HexToColor(dicTextColor[PlayerSkillType][4]) : GameTool.HexToColor(dicTextColor[PlayerSkillType][5]);
        lblSkillName.color = color;
        lblSkillValue.color = valueColor;
        lblLevelUpCost.color = costColor;
    }
    private ADTrigger GetADTrigger
    {
        get
        {
            // TriggerTotal and any type not listed keep FreeLevelUp1.
            ADTrigger adTrigger = ADTrigger.FreeLevelUp1;
            switch (PlayerSkillType)
            {
                case PlayerSkillType.Distance:
                    adTrigger = ADTrigger.FreeLevelUp2;
                    break;
                case PlayerSkillType.OffLine:
                    adTrigger = ADTrigger.FreeLevelUp3;
                    break;
                case PlayerSkillType.TriggerTotal:

                    break;
            }
            return adTrigger;
        }
    }
    #endregion
}
