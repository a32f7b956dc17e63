using System.Collections.Generic;
using LocalModels.Bean;

/// <summary>
/// One skill (a PlayerSkill_Item row) with its levels from the PlayerSkill_Config rows whose SkillID
/// is this skill's ID.
/// </summary>
public class PlayerSkillDataItem
{
    /// <summary>
    /// One level of a skill: the gold that buys the next level, and the skill's value.
    /// </summary>
    public class LevelData
    {
        public double LevelUpCost;
        public double SkillValue;
    }

    private readonly Dictionary<int, LevelData> dicLevel = new Dictionary<int, LevelData>();

    public PlayerSkillDataItem(PlayerSkill_Item dataTemp, IList<PlayerSkill_Config> configs)
    {
        DataTemp = dataTemp;
        PlayerSkillType = (PlayerSkillType)dataTemp.SkillType;
        // The config model is keyed by Level alone, so the rows are filtered here by SkillID.
        foreach (PlayerSkill_Config config in configs)
        {
            if (config.SkillID == dataTemp.ID)
            {
                dicLevel[config.Level] = new LevelData { LevelUpCost = config.LevelUpCost.ToDouble(), SkillValue = config.SkillValue.ToDouble() };
                if (config.Level > MaxLevel)
                {
                    MaxLevel = config.Level;
                }
            }
        }
    }

    public PlayerSkill_Item DataTemp { get; private set; }

    public PlayerSkillType PlayerSkillType { get; private set; }

    public int MaxLevel { get; private set; }

    /// <summary>
    /// The data of this level, or null.
    /// </summary>
    public LevelData GetData(int level)
    {
        LevelData data;
        dicLevel.TryGetValue(level, out data);
        return data;
    }

    /// <summary>
    /// The data of the player's current level of this skill.
    /// </summary>
    public LevelData GetCurrData
    {
        get
        {
            return GetData(PlayerInfo.getInstance.GetPlayerSkillLevel(PlayerSkillType));
        }
    }
}

namespace GardeVan
{
    /// <summary>
    /// The player's skills by type, from PlayerSkill_Item and PlayerSkill_Config.
    /// </summary>
    public class PlayerSkillDataModule
    {
        private readonly Dictionary<PlayerSkillType, PlayerSkillDataItem> dicData = new Dictionary<PlayerSkillType, PlayerSkillDataItem>();

        public PlayerSkillDataModule()
        {
            IList<PlayerSkill_Config> configs = DataModuleManger.Models.GetPlayerSkill_ConfigModelInstance().GetAllElements();
            foreach (PlayerSkill_Item item in DataModuleManger.Models.GetPlayerSkill_ItemModelInstance().GetAllElements())
            {
                PlayerSkillDataItem data = new PlayerSkillDataItem(item, configs);
                dicData[data.PlayerSkillType] = data;
            }
        }

        public PlayerSkillDataItem GetData(PlayerSkillType skillType)
        {
            PlayerSkillDataItem data;
            dicData.TryGetValue(skillType, out data);
            return data;
        }
    }
}
