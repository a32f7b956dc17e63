/*
 * Adapts Skin_Item to LocalModel with an int key. GetBuilder supplies a blank bean to read rows
 * into, and GetBeanKey indexes each row by ID.
 */
namespace LocalModels.ModelImpl
{
    using LocalModels.Bean;

    public class Skin_ItemModelImpl : LocalModel<Skin_Item, int>
    {
        public Skin_ItemModelImpl()
        {
        }

        protected override BeanBuilder GetBuilder()
        {
            return new Skin_Item();
        }

        protected override int GetBeanKey(Skin_Item bean)
        {
            return bean.ID;
        }
    }
}
