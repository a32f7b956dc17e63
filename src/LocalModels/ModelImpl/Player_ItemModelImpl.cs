/*
 * Adapts Player_Item to LocalModel with an int key. GetBuilder supplies a blank bean to read rows
 * into, and GetBeanKey indexes each row by Level.
 */
namespace LocalModels.ModelImpl
{
    using LocalModels.Bean;

    public class Player_ItemModelImpl : LocalModel<Player_Item, int>
    {
        public Player_ItemModelImpl()
        {
        }

        protected override BeanBuilder GetBuilder()
        {
            return new Player_Item();
        }

        protected override int GetBeanKey(Player_Item bean)
        {
            return bean.Level;
        }
    }
}
