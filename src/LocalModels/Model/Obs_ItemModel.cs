/*
 * Public wrapper over the Obs_Item table. It owns one Obs_ItemModelImpl and passes id lookups and
 * full listings straight through to it.
 */
namespace LocalModels.Model
{
    using LocalModels.Bean;
    using LocalModels.ModelImpl;
    using System.Collections.Generic;

    public class Obs_ItemModel
    {
        private LocalModels.ModelImpl.Obs_ItemModelImpl modelImpl = new LocalModels.ModelImpl.Obs_ItemModelImpl();

        public Obs_ItemModel()
        {
        }

        public LocalModels.Bean.Obs_Item GetElementById(int id)
        {
            return this.modelImpl.GetElementById(id);
        }

        public IList<LocalModels.Bean.Obs_Item> GetAllElements()
        {
            return this.modelImpl.GetAllElement();
        }
    }
}
