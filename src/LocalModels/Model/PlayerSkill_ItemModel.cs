/*
 * Public wrapper over the PlayerSkill_Item table. It owns one PlayerSkill_ItemModelImpl and passes
 * id lookups and full listings straight through to it.
 */
namespace LocalModels.Model
{
    using LocalModels.Bean;
    using LocalModels.ModelImpl;
    using System.Collections.Generic;

    public class PlayerSkill_ItemModel
    {
        private LocalModels.ModelImpl.PlayerSkill_ItemModelImpl modelImpl = new LocalModels.ModelImpl.PlayerSkill_ItemModelImpl();

        public PlayerSkill_ItemModel()
        {
        }

        public LocalModels.Bean.PlayerSkill_Item GetElementById(int id)
        {
            return this.modelImpl.GetElementById(id);
        }

        public IList<LocalModels.Bean.PlayerSkill_Item> GetAllElements()
        {
            return this.modelImpl.GetAllElement();
        }
    }
}
