/*
 * Public wrapper over the MapData_Item table. It owns one MapData_ItemModelImpl and passes id
 * lookups and full listings straight through to it.
 */
namespace LocalModels.Model
{
    using LocalModels.Bean;
    using LocalModels.ModelImpl;
    using System.Collections.Generic;

    public class MapData_ItemModel
    {
        private LocalModels.ModelImpl.MapData_ItemModelImpl modelImpl = new LocalModels.ModelImpl.MapData_ItemModelImpl();

        public MapData_ItemModel()
        {
        }

        public LocalModels.Bean.MapData_Item GetElementById(int id)
        {
            return this.modelImpl.GetElementById(id);
        }

        public IList<LocalModels.Bean.MapData_Item> GetAllElements()
        {
            // Forwards to the impl's GetAllElement, which has the singular name.
            return this.modelImpl.GetAllElement();
        }
    }
}
