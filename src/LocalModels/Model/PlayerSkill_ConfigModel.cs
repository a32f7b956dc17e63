/*
 * Public wrapper over the PlayerSkill_Config table. It owns one PlayerSkill_ConfigModelImpl and
 * passes lookups and full listings straight through to it.
 */
namespace LocalModels.Model
{
    using LocalModels.Bean;
    using LocalModels.ModelImpl;
    using System.Collections.Generic;

    public class PlayerSkill_ConfigModel
    {
        private LocalModels.ModelImpl.PlayerSkill_ConfigModelImpl modelImpl = new LocalModels.ModelImpl.PlayerSkill_ConfigModelImpl();

        public PlayerSkill_ConfigModel()
        {
        }

        public LocalModels.Bean.PlayerSkill_Config GetElementById(int id)
        {
            // The impl keys rows by Level, so the id given here is matched against a Level value.
            return this.modelImpl.GetElementById(id);
        }

        public IList<LocalModels.Bean.PlayerSkill_Config> GetAllElements()
        {
            return this.modelImpl.GetAllElement();
        }
    }
}
