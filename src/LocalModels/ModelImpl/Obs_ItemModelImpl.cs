/*
 * Adapts Obs_Item to LocalModel with an int key. GetBuilder supplies a blank bean to read rows
 * into, and GetBeanKey indexes rows by ID.
 */
namespace LocalModels.ModelImpl
{
    using LocalModels.Bean;

    public class Obs_ItemModelImpl : LocalModel<Obs_Item, int>
    {
        public Obs_ItemModelImpl()
        {
        }

        protected override BeanBuilder GetBuilder()
        {
            return new Obs_Item();
        }

        protected override int GetBeanKey(Obs_Item bean)
        {
            return bean.ID;
        }
    }
}
