/*
 * Hands out one model object per config table, creating each one on its first request and reusing
 * it afterwards. Each model creates its own ModelImpl when it is constructed, so all lookups
 * through one manager share a single table object per type. Callers reach rows only through the
 * Get...ModelInstance methods, and the backing fields stay null until those methods run.
 */
namespace LocalModels
{
    public class LocalModelManager
    {
        /// <summary>
        /// Each field stays null until its matching getter runs and is written only by that getter.
        /// </summary>
        private LocalModels.Model.MapData_ItemModel MapData_ItemModelInstance;
        private LocalModels.Model.PlayerSkill_ConfigModel PlayerSkill_ConfigModelInstance;
        private LocalModels.Model.Obs_ItemModel Obs_ItemModelInstance;
        private LocalModels.Model.PlayerSkill_ItemModel PlayerSkill_ItemModelInstance;
        private LocalModels.Model.Player_ItemModel Player_ItemModelInstance;
        private LocalModels.Model.Skin_ItemModel Skin_ItemModelInstance;

        public LocalModelManager()
        {
        }

        public LocalModels.Model.MapData_ItemModel GetMapData_ItemModelInstance()
        {
            // The null check makes the first call construct the model and every later call return
            // that same instance. Every getter below repeats this pattern for its own table.
            if (this.MapData_ItemModelInstance == null)
            {
                this.MapData_ItemModelInstance = new LocalModels.Model.MapData_ItemModel();
            }
            return this.MapData_ItemModelInstance;
        }

        public LocalModels.Model.PlayerSkill_ConfigModel GetPlayerSkill_ConfigModelInstance()
        {
            if (this.PlayerSkill_ConfigModelInstance == null)
            {
                this.PlayerSkill_ConfigModelInstance = new LocalModels.Model.PlayerSkill_ConfigModel();
            }
            return this.PlayerSkill_ConfigModelInstance;
        }

        public LocalModels.Model.Obs_ItemModel GetObs_ItemModelInstance()
        {
            if (this.Obs_ItemModelInstance == null)
            {
                this.Obs_ItemModelInstance = new LocalModels.Model.Obs_ItemModel();
            }
            return this.Obs_ItemModelInstance;
        }

        public LocalModels.Model.PlayerSkill_ItemModel GetPlayerSkill_ItemModelInstance()
        {
            if (this.PlayerSkill_ItemModelInstance == null)
            {
                this.PlayerSkill_ItemModelInstance = new LocalModels.Model.PlayerSkill_ItemModel();
            }
            return this.PlayerSkill_ItemModelInstance;
        }

        public LocalModels.Model.Player_ItemModel GetPlayer_ItemModelInstance()
        {
            if (this.Player_ItemModelInstance == null)
            {
                this.Player_ItemModelInstance = new LocalModels.Model.Player_ItemModel();
            }
            return this.Player_ItemModelInstance;
        }

        public LocalModels.Model.Skin_ItemModel GetSkin_ItemModelInstance()
        {
            if (this.Skin_ItemModelInstance == null)
            {
                this.Skin_ItemModelInstance = new LocalModels.Model.Skin_ItemModel();
            }
            return this.Skin_ItemModelInstance;
        }
    }
}
