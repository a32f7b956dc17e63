/*
 * Record type for the Player_Item table. readImpl reads Level and Exp as ints and RewardGold as a
 * string. createBean returns a blank instance, and GetFilename returns data_file.
 */
using LocalModels;
using LocalModels.Bean;
using UnityEngine;

namespace LocalModels.Bean
{
    public class Player_Item : LocalBean
    {
        public Player_Item()
        {
        }

        public static readonly string data_file = "Player_Item";
        // field Level
        public int Level { get; set; }
        // field Exp
        public int Exp { get; set; }
        // field RewardGold
        public string RewardGold { get; set; }
        /// <summary>
        /// The call order alone maps each value to its property.
        /// </summary>
        protected override bool readImpl()
        {
            Level = readInt();
            Exp = readInt();
            RewardGold = readLocalString();
            return true;
        }

        public override LocalBean createBean()
        {
            return new Player_Item();
        }

        public override string GetFilename()
        {
            return data_file;
        }
    }
}
