/*
 * Builds, once per instance, a map from level number to that level's Player_Item row, and records
 * the highest level it met as MaxLevel. GetData returns null for a level with no row. GetCurrData
 * and GetNextData look up the levels PlayerInfo reports. Each item keeps a reference back to this
 * module so that IsMaxLevel can compare against MaxLevel.
 */
using System.Collections.Generic;
using LocalModels.Bean;

namespace GardeVan
{
    /// <summary>
    /// Player levels from Player_Item: Exp is the experience that fills a level, RewardGold what
    /// reaching it pays.
    /// </summary>
    public class PlayerDataModule
    {
        private readonly Dictionary<int, PlayerDataItem> dicData = new Dictionary<int, PlayerDataItem>();

        public PlayerDataModule()
        {
            foreach (Player_Item item in DataModuleManger.Models.GetPlayer_ItemModelInstance().GetAllElements())
            {
                // A later row with the same level replaces the earlier one. MaxLevel starts at 0,
                // so with no rows it stays 0.
                dicData[item.Level] = new PlayerDataItem(item, this);
                if (item.Level > MaxLevel)
                {
                    MaxLevel = item.Level;
                }
            }
        }

        public int MaxLevel { get; private set; }

        /// <summary>
        /// The row of this level, or null.
        /// </summary>
        public PlayerDataItem GetData(int level)
        {
            PlayerDataItem item;
            dicData.TryGetValue(level, out item);
            return item;
        }

        public PlayerDataItem GetCurrData
        {
            get
            {
                return GetData(PlayerInfo.getInstance.CurrLevel);
            }
        }

        public PlayerDataItem GetNextData
        {
            get
            {
                return GetData(PlayerInfo.getInstance.NextLevel);
            }
        }
    }

    public class PlayerDataItem
    {
        private readonly PlayerDataModule module;

        public PlayerDataItem(Player_Item dataTemp, PlayerDataModule module)
        {
            DataTemp = dataTemp;
            this.module = module;
        }

        public Player_Item DataTemp { get; private set; }

        public bool IsMaxLevel
        {
            get
            {
                // MaxLevel is read when this property is asked, not when the item is built, so it
                // uses the final maximum. For example, with levels 1 to 50, level 50 counts as
                // max.
                return DataTemp.Level >= module.MaxLevel;
            }
        }
    }
}
