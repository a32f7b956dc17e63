/*
 * Adapts PlayerSkill_Item to LocalModel with an int key. GetBuilder supplies a blank bean to read
 * rows into, and GetBeanKey indexes each row by ID.
 */
namespace LocalModels.ModelImpl
{
    using LocalModels.Bean;

    public class PlayerSkill_ItemModelImpl : LocalModel<PlayerSkill_Item, int>
    {
        public PlayerSkill_ItemModelImpl()
        {
        }

        protected override BeanBuilder GetBuilder()
        {
            return new PlayerSkill_Item();
        }

        protected override int GetBeanKey(PlayerSkill_Item bean)
        {
            return bean.ID;
        }
    }
}
