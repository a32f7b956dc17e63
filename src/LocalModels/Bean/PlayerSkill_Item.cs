/*
 * Describes one PlayerSkill_Item record. readImpl fills the four properties using the LocalBean
 * read helpers. createBean and GetFilename let a loader make blank instances and find the data
 * file.
 */
namespace LocalModels.Bean
{
    public class PlayerSkill_Item : LocalBean
    {
        public static readonly string data_file = "PlayerSkill_Item";

        public PlayerSkill_Item()
        {
        }

        public int ID { get; set; }
        public string SkillName { get; set; }
        public string SkillDes { get; set; }
        public int SkillType { get; set; }

        /// <summary>
        /// The reads go int, two strings, int, and this order must match the column order of the
        /// data file.
        /// </summary>
        protected override bool readImpl()
        {
            this.ID = this.readInt();
            this.SkillName = this.readLocalString();
            this.SkillDes = this.readLocalString();
            this.SkillType = this.readInt();
            return true;
        }

        public override LocalBean createBean()
        {
            return new PlayerSkill_Item();
        }

        public override string GetFilename()
        {
            return data_file;
        }
    }
}
