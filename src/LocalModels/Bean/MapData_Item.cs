/*
 * Record type for the MapData_Item table. readImpl fills seven properties from the LocalBean read
 * calls: an int, floats and strings in declared order. createBean returns a new blank instance,
 * and GetFilename returns data_file.
 */
using LocalModels;
using LocalModels.Bean;
using UnityEngine;

namespace LocalModels.Bean
{
    public class MapData_Item : LocalBean
    {
        public MapData_Item()
        {
        }

        public static readonly string data_file = "MapData_Item";
        // field id
        public int ID { get; set; }
        // field MinDistance
        public float MinDistance { get; set; }
        // field MaxDistance
        public float MaxDistance { get; set; }
        // field ObsRandom
        public string ObsRandom { get; set; }
        // field Density
        public float Density { get; set; }
        // field BoxPosition
        public string BoxPosition { get; set; }
        // field GoldenTotal
        public string GoldenTotal { get; set; }
        /// <summary>
        /// Fields are read by successive calls with no key or index, so the call order alone
        /// decides which value lands in which property; swapping two reads would shift every later
        /// field.
        /// </summary>
        protected override bool readImpl()
        {
            ID = readInt();
            MinDistance = readFloat();
            MaxDistance = readFloat();
            ObsRandom = readLocalString();
            Density = readFloat();
            BoxPosition = readLocalString();
            GoldenTotal = readLocalString();
            return true;
        }

        public override LocalBean createBean()
        {
            return new MapData_Item();
        }

        public override string GetFilename()
        {
            return data_file;
        }
    }
}
