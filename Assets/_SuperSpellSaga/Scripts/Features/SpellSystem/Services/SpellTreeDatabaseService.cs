using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Database;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Services.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Services
{
    /// <summary>
    /// Finds the spell tree definitions of the game database by id, for heroes read from the
    /// backend or from saved data.
    /// </summary>
    public class SpellTreeDatabaseService : IService
    {
        private readonly SpellTreeDatabase database;

        public SpellTreeDatabaseService(SpellTreeDatabase database)
        {
            this.database = database;
        }

        /// <summary>
        /// Null when the database holds no tree with the id.
        /// </summary>
        public SpellTreeDefinition GetSpellTree(ObscuredInt id)
        {
            return database.GetSpellTreeById(id);
        }
    }
}
