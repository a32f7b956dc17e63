/*
 * Adapts MapData_Item to LocalModel with an int key. GetBuilder supplies a blank bean to read rows
 * into, and GetBeanKey indexes each row by its ID.
 */
namespace LocalModels.ModelImpl
{
    using LocalModels.Bean;

    public class MapData_ItemModelImpl : LocalModel<MapData_Item, int>
    {
        public MapData_ItemModelImpl()
        {
        }

        protected override BeanBuilder GetBuilder()
        {
            return new MapData_Item();
        }

        protected override int GetBeanKey(MapData_Item bean)
        {
            return bean.ID;
        }
    }
}
