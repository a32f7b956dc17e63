/*
 * Holds the player's level, experience, skill levels and item balances, storing them through
 * PlayerPrefsTools under keys built from enum names. Init loads skill levels and the level, both
 * defaulting to 1, derives experience within the current level from the lifetime total, and
 * applies the equipped skin's buffs. Cost is the route by which balances change here; for
 * experience it also tracks progress and calls PlayerLevelUp when the level's requirement is met.
 * The static properties add the skin buff to the current skill level's table value to give run
 * distance, trigger limit and offline reward.
 */
using GardeVan;
using System.Collections.Generic;

/// <summary>
/// 玩家基础数据类
/// </summary>
public class PlayerInfo : SingleBase<PlayerInfo>
{
    private int currLevel = 0;//玩家等级
    private double currExp = 0; //玩家经验
    /// <summary>
    /// Set true by PlayerLevelUp on a real level gain; this class never clears it.
    /// </summary>
    public static bool PlayerIsLevelUp = false; //玩家是否升级
    private static PlayerSkillDataModule playerSkillDataModule;
    private static PlayerDataModule playerDataModule;
    /// <summary>
    /// In-memory skill levels, written to storage by SetPlayerSkillLevel whenever one rises.
    /// </summary>
    private Dictionary<PlayerSkillType, int> dicPlayerSkillLevel = new Dictionary<PlayerSkillType, int>(); //玩家技能等级
    /// <summary>
    /// Static skin bonuses per skill, starting at 0; OnEquipSkinChange overwrites only the keys the
    /// equipped skin lists, so others keep their earlier values.
    /// </summary>
    private static Dictionary<PlayerSkillType, float> dicSkinBuff = new Dictionary<PlayerSkillType, float>() { { PlayerSkillType.Distance, 0 }, { PlayerSkillType.OffLine, 0 }, { PlayerSkillType.TriggerTotal, 0 } };

    public int CurrLevel
    {
        get
        {
            return currLevel;
        }
    }

    public int NextLevel
    {
        get
        {
            // Capped at the table's maximum; e.g. at level 10 of 10 this returns 10.
            if (currLevel + 1 > PlayerDataModule.MaxLevel)
            {
                return PlayerDataModule.MaxLevel;
            }
            return currLevel + 1;
        }
    }
    public int LastLevel
    {
        get
        {
            if (currLevel <= 1)
            {
                return 1;
            }
            return currLevel - 1;
        }
    }

    public double CurrExp
    {
        get
        {
            return currExp;
        }

        private set
        {
            currExp = value;
        }
    }

    public float ExpValue
    {
        get
        {
            int maxExp = PlayerDataModule.GetCurrData.DataTemp.Exp;
            // Fraction of the current level's requirement already earned; e.g. 30 of 120 gives
            // 0.25.
            return (float)CurrExp / maxExp;
        }
    }

    public void Init()
    {
        // A skill with no stored level starts at 1.
        dicPlayerSkillLevel[PlayerSkillType.TriggerTotal] = PlayerPrefsTools.GetData("PlayerSkillLevelKey" + PlayerSkillType.TriggerTotal.ToString(), 1);
        dicPlayerSkillLevel[PlayerSkillType.Distance] = PlayerPrefsTools.GetData("PlayerSkillLevelKey" + PlayerSkillType.Distance.ToString(), 1);
        dicPlayerSkillLevel[PlayerSkillType.OffLine] = PlayerPrefsTools.GetData("PlayerSkillLevelKey" + PlayerSkillType.OffLine.ToString(), 1);

        currLevel = PlayerPrefsTools.GetData("PlayerCurrLevel", 1);
        // Stored Exp is the lifetime total; progress within the level is that total minus the
        // requirements of the levels already passed, as Cost takes them off.
        this.CurrExp = GetItemType(ItemType.Exp);
        // E.g. at level 3 with requirements of 100 and 150 for levels 1 and 2, a stored total of
        // 300 leaves 50.
        for (int level = 1; level < CurrLevel; level++)
        {
            this.CurrExp -= PlayerDataModule.GetData(level).DataTemp.Exp;
        }
        EventManager.Add("EquipSkinChange", OnEquipSkinChange);
        // Applies the current skin's buffs now as well as on later changes.
        OnEquipSkinChange(null);
    }

    /// <summary>
    /// 技能升级
    /// </summary>
    /// <param name="skillType">技能类型</param>
    /// <param name="isVideo">是否通过视频</param>
    public void LevelUpPlayerSkill(PlayerSkillType skillType, bool isVideo = false)
    {
        // The level is read before raising it, so the cost charged below is the current level's
        // LevelUpCost.
        int level = dicPlayerSkillLevel[skillType];
        // A maxed skill returns with no change and no event.
        if (level >= PlayerSkillDataModule.GetData(skillType).MaxLevel)
        {
            return;
        }
        PlayerSkillDataItem skillData = PlayerSkillDataModule.GetData(skillType);
        if (isVideo)
        {
            // The video path raises the level without spending gold.
            dicPlayerSkillLevel[skillType]++;
            SetPlayerSkillLevel(skillType, dicPlayerSkillLevel[skillType]);
            EventManager.Call("PlayerSkillLevelUp", skillType);
        }
        else
        {
            // E.g. a level-2 cost of 500 with 600 gold raises the skill to 3 and leaves 100 gold.
            if (GetItemType(ItemType.Gold, 0) >= skillData.GetData(level).LevelUpCost)
            {
                dicPlayerSkillLevel[skillType]++;
                SetPlayerSkillLevel(skillType, dicPlayerSkillLevel[skillType]);
                // Spending is a Cost call with a negated amount.
                Cost(ItemType.Gold, -skillData.GetData(level).LevelUpCost);
                EventManager.Call("PlayerSkillLevelUp", skillType);
            }
        }
    }

    /// <summary>
    /// 玩家技能等级
    /// </summary>
    /// <param name="skillType">技能类型</param>
    /// <returns></returns>
    public int GetPlayerSkillLevel(PlayerSkillType skillType)
    {
        // Reads are capped at the table's maximum even if the stored level is higher.
        if (dicPlayerSkillLevel[skillType] > PlayerSkillDataModule.GetData(skillType).MaxLevel)
        {
            return PlayerSkillDataModule.GetData(skillType).MaxLevel;
        }
        return dicPlayerSkillLevel[skillType];
    }

    /// <summary>
    /// 玩家技能等级设定
    /// </summary>
    /// <param name="skillType">技能类型</param>
    /// <param name="level">值</param>
    private void SetPlayerSkillLevel(PlayerSkillType skillType, int level)
    {
        PlayerPrefsTools.SetData("PlayerSkillLevelKey" + skillType.ToString(), level);
    }

    /// <summary>
    /// 最大距离
    /// </summary>
    public static int MaxDistance
    {
        get
        {
            int distance = (int)PlayerSkillDataModule.GetData(PlayerSkillType.Distance).GetCurrData.SkillValue;
            // Table value and buff are truncated to int separately; e.g. 150.7 and 20.9 give 150 +
            // 20 = 170.
            distance += (int)dicSkinBuff[PlayerSkillType.Distance];
            return distance;
        }
    }

    /// <summary>
    /// 触发物体数量上限
    /// </summary>
    public static int TriggerTotal
    {
        get
        {
            int count = (int)PlayerSkillDataModule.GetData(PlayerSkillType.TriggerTotal).GetCurrData.SkillValue;
            count += (int)dicSkinBuff[PlayerSkillType.TriggerTotal];
            return count;
        }
    }

    /// <summary>
    /// 离线奖励
    /// </summary>
    public static double OffLineReward
    {
        get
        {
            // Kept as double, so fractional values and buffs are not truncated.
            double count = PlayerSkillDataModule.GetData(PlayerSkillType.OffLine).GetCurrData.SkillValue;
            count += dicSkinBuff[PlayerSkillType.OffLine];
            return count;
        }
    }

    /// <summary>
    /// 玩家等级上升
    /// </summary>
    public void PlayerLevelUp()
    {
        currLevel++;
        // At the maximum the level stays put with no sound or flag, but it is still saved.
        if (currLevel > PlayerDataModule.MaxLevel)
        {
            currLevel = PlayerDataModule.MaxLevel;
        }
        else
        {
            SoundManager.getInstance.PlaySound(SoundName.LevelUp);
            PlayerIsLevelUp = true;
        }

        PlayerPrefsTools.SetData("PlayerCurrLevel", currLevel);
    }

    /// <summary>
    /// 获取资源
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public double GetItemType(ItemType type, double defValue = 0)
    {
        // Reads key "Item_" plus the enum name, giving defValue when nothing is stored.
        return PlayerPrefsTools.GetData("Item_" + type.ToString(), defValue);
    }

    /// <summary>
    /// 设置资源
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private void SetItemType(ItemType type, double value)
    {
        PlayerPrefsTools.SetData("Item_" + type.ToString(), value);
    }

    /// <summary>
    /// 消费
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public void Cost(ItemType type, double value, bool isReset = false)
    {
        if (isReset)
        {
            // A reset overwrites the balance and leaves CurrExp unchanged even for experience.
            SetItemType(type, value);
        }
        else
        {
            // Non-reset calls add value to the balance, so a negative value spends.
            SetItemType(type, GetItemType(type) + value);

            if (type == ItemType.Exp)
            {
                CurrExp += value;
                // Uses the requirement of the level being completed, then levels up once; e.g. 90
                // + 250 against 100 leaves 240 and gains one level.
                if (CurrExp >= PlayerDataModule.GetCurrData.DataTemp.Exp)
                {
                    CurrExp -= PlayerDataModule.GetCurrData.DataTemp.Exp;
                    PlayerLevelUp();
                }
            }
        }

        // Listeners are told about every call, resets included.
        EventManager.Call("ItemNumChange", type);
    }
    /// <summary>
    /// 资源奖励
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    public void SendReward(ItemType type, double value, bool isShowBox = false)
    {
        Cost(type, value);
        if (isShowBox)
        {
            // Only gold and diamond rewards show a popup; other types are just added.
            switch (type)
            {
                case ItemType.Gold:
                    PopupBoxManager.Show(new PopupBoxData { icon = GetItemIcon(type), info = "This is some gold!", title = "Gold", btnYesText = "领取", PopupBoxType = PopupBoxType.Yes, num = value });
                    break;
                case ItemType.Diamond:
                    PopupBoxManager.Show(new PopupBoxData { icon = GetItemIcon(type), info = "This is some diamond!", title = "Diamond", btnYesText = "领取", PopupBoxType = PopupBoxType.Yes, num = value });
                    break;
                default:

                    break;
            }
        }
    }

    public UnityEngine.Sprite GetItemIcon(ItemType type)
    {
        switch (type)
        {
            case ItemType.Diamond:
                return ResourcesManager.GetSprite("U_zhujiemian_018");
            case ItemType.Gold:
                return ResourcesManager.GetSprite("U_zhujiemian_019");
            default:
                // Item types other than diamond and gold have no icon and give null.
                return null;
        }
    }

    /// <summary>
    /// 技能配置表
    /// </summary>
    public static PlayerSkillDataModule PlayerSkillDataModule
    {
        get
        {
            // The table is fetched once and then reused from the static cache.
            if (playerSkillDataModule == null)
            {
                playerSkillDataModule = DataModuleManger.GetDataModule<PlayerSkillDataModule>();
            }
            return playerSkillDataModule;
        }
    }
    /// <summary>
    /// 玩家配置表
    /// </summary>
    public static PlayerDataModule PlayerDataModule
    {
        get
        {
            if (playerDataModule == null)
            {
                playerDataModule = DataModuleManger.GetDataModule<PlayerDataModule>();
            }
            return playerDataModule;
        }
    }


    public static void OnEquipSkinChange(object v)
    {
        SkinDataItem equipSkin = DataModuleManger.GetDataModule<SkinDataModule>().EquipSkin;

        // Copies each buff of the equipped skin into the shared bonus table read by the static
        // properties.
        foreach (var item in equipSkin.dicSkillbuff)
        {
            dicSkinBuff[item.Key] = item.Value;
        }
    }

    public void SaveData()
    {

    }
}
