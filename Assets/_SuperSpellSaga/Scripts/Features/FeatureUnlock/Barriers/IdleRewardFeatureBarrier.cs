/*
 * Decides the status from the passed user's idle reward storage and current area, comparing the
 * area with the first area of the globally registered game database.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Entities;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models.AreaRelated.idlereward;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Barriers
{
    /// <summary>
    /// Unlocks once the idle reward cooldown is running or the user has left the first area.
    /// </summary>
    public class IdleRewardFeatureBarrier : IFeatureBarrier
    {
        public EFeatureStatus GetFeatureStatus(User user)
        {
            var storage = user.IdleRewardStorage;
            GameDatabaseModel databaseModel = GlobalContext.GetModel<GameDatabaseModel>();
            // The check is live, not latched: if the first area's id is 1, a user in area 3 is
            // unlocked, but a user back in area 1 with no running cooldown reads as locked again.
            bool stored = storage.Cooldown.IsRunning || user.AreaDefinitionId.Value !=
                          (int) databaseModel.Database.FirstArea.Id;
            return stored ? EFeatureStatus.UNLOCKED : EFeatureStatus.LOCKED;
        }
    }
}
