/*
 * Record type for the Obs_Item table. readImpl fills ten properties in declared order, reading ID,
 * ObsType and AddExp as ints, GoldenValue as a float, and every texture, material, prefab and
 * price field as a string. createBean returns a new blank instance, and GetFilename returns
 * data_file.
 */
using LocalModels;
using LocalModels.Bean;
using UnityEngine;

namespace LocalModels.Bean
{
    public class Obs_Item : LocalBean
    {
        public Obs_Item()
        {
        }

        public static readonly string data_file = "Obs_Item";
        // field id
        public int ID { get; set; }
        // field ObsType
        public int ObsType { get; set; }
        // field PrefabName
        public string PrefabName { get; set; }
        // field Texture
        public string Texture { get; set; }
        // field GoldenTexture
        public string GoldenTexture { get; set; }
        // field Material
        public string Material { get; set; }
        // field GoldenMaterial
        public string GoldenMaterial { get; set; }
        // field Price
        public string Price { get; set; }
        // field GoldenValue
        public float GoldenValue { get; set; }
        // field AddExp
        public int AddExp { get; set; }
        /// <summary>
        /// Values are consumed by successive calls with no key, so this call order decides which
        /// value each property gets; reordering any read misaligns every field after it.
        /// </summary>
        protected override bool readImpl()
        {
            ID = readInt();
            ObsType = readInt();
            PrefabName = readLocalString();
            Texture = readLocalString();
            GoldenTexture = readLocalString();
            Material = readLocalString();
            GoldenMaterial = readLocalString();
            Price = readLocalString();
            GoldenValue = readFloat();
            AddExp = readInt();
            return true;
        }

        public override LocalBean createBean()
        {
            return new Obs_Item();
        }

        public override string GetFilename()
        {
            return data_file;
        }
    }
}
