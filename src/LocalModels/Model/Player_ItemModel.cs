/*
 * Public wrapper over the Player_Item table. It owns one Player_ItemModelImpl and passes lookups
 * and full listings straight through to it.
 */
namespace LocalModels.Model
{
    using LocalModels.Bean;
    using LocalModels.ModelImpl;
    using System.Collections.Generic;

    public class Player_ItemModel
    {
        private LocalModels.ModelImpl.Player_ItemModelImpl modelImpl = new LocalModels.ModelImpl.Player_ItemModelImpl();

        public Player_ItemModel()
        {
        }

        public LocalModels.Bean.Player_Item GetElementById(int id)
        {
            // The impl keys rows by Level, so the id given here is matched against a Level value.
            return this.modelImpl.GetElementById(id);
        }

        public IList<LocalModels.Bean.Player_Item> GetAllElements()
        {
            return this.modelImpl.GetAllElement();
        }
    }
}
