/*
 * Adapts PlayerSkill_Config to LocalModel with an int key. GetBuilder supplies a blank bean to
 * read rows into, and GetBeanKey gives each row's key.
 */
namespace LocalModels.ModelImpl
{
    using LocalModels.Bean;

    public class PlayerSkill_ConfigModelImpl : LocalModel<PlayerSkill_Config, int>
    {
        public PlayerSkill_ConfigModelImpl()
        {
        }

        protected override BeanBuilder GetBuilder()
        {
            return new PlayerSkill_Config();
        }

        protected override int GetBeanKey(PlayerSkill_Config bean)
        {
            // The key is Level rather than an ID, so GetElementById looks rows up by level.
            return bean.Level;
        }
    }
}
