/*
 * Public wrapper over the Skin_Item table. It owns one Skin_ItemModelImpl and passes id lookups
 * and full listings straight through to it.
 */
namespace LocalModels.Model
{
    using LocalModels.Bean;
    using LocalModels.ModelImpl;
    using System.Collections.Generic;

    public class Skin_ItemModel
    {
        private LocalModels.ModelImpl.Skin_ItemModelImpl modelImpl = new LocalModels.ModelImpl.Skin_ItemModelImpl();

        public Skin_ItemModel()
        {
        }

        public LocalModels.Bean.Skin_Item GetElementById(int id)
        {
            return this.modelImpl.GetElementById(id);
        }

        public IList<LocalModels.Bean.Skin_Item> GetAllElements()
        {
            return this.modelImpl.GetAllElement();
        }
    }
}
