/*
 * Record type for the PlayerSkill_Config table. readImpl reads Level and SkillID as ints and
 * LevelUpCost and SkillValue as strings, in that order. createBean returns a blank instance, and
 * GetFilename returns data_file.
 */
using LocalModels;
using LocalModels.Bean;
using UnityEngine;

namespace LocalModels.Bean
{
    public class PlayerSkill_Config : LocalBean
    {
        public PlayerSkill_Config()
        {
        }

        public static readonly string data_file = "PlayerSkill_Config";
        // field Level
        public int Level { get; set; }
        // field SkillID
        public int SkillID { get; set; }
        // field LevelUpCost
        public string LevelUpCost { get; set; }
        // field SkillValue
        public string SkillValue { get; set; }
        /// <summary>
        /// The order of these calls decides which value each property receives, since no read names
        /// a field.
        /// </summary>
        protected override bool readImpl()
        {
            Level = readInt();
            SkillID = readInt();
            LevelUpCost = readLocalString();
            SkillValue = readLocalString();
            return true;
        }

        public override LocalBean createBean()
        {
            return new PlayerSkill_Config();
        }

        public override string GetFilename()
        {
            return data_file;
        }
    }
}
