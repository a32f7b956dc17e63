/*
 * Describes one Skin_Item record. readImpl fills the seven properties in file order using the
 * LocalBean read helpers. createBean and GetFilename let a loader make blank instances and find
 * the data file.
 */
namespace LocalModels.Bean
{
    public class Skin_Item : LocalBean
    {
        public static readonly string data_file = "Skin_Item";

        public Skin_Item()
        {
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public string Prefab { get; set; }
        public string Material { get; set; }
        public float Size { get; set; }
        public string SkillBuff { get; set; }
        public string Des { get; set; }

        /// <summary>
        /// The order is int, three strings, a float Size, then two strings. It must match the data
        /// file's columns, since moving one read would put values into the wrong properties.
        /// </summary>
        protected override bool readImpl()
        {
            this.ID = this.readInt();
            this.Name = this.readLocalString();
            this.Prefab = this.readLocalString();
            this.Material = this.readLocalString();
            this.Size = this.readFloat();
            this.SkillBuff = this.readLocalString();
            this.Des = this.readLocalString();
            return true;
        }

        public override LocalBean createBean()
        {
            return new Skin_Item();
        }

        public override string GetFilename()
        {
            return data_file;
        }
    }
}
