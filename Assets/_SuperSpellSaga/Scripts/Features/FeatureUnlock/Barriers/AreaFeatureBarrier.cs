/*
 * Gates a feature on map progress. The feature stays locked until the current area index from
 * MapProgressService reaches the configured index. Example: with areaIndex 3, current area 2 gives
 * LOCKED, and area 3 or later gives UNLOCKED.
 */
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Entities;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Barriers
{
    public class AreaFeatureBarrier : IFeatureBarrier
    {
        private readonly int areaIndex;

        public AreaFeatureBarrier(int areaIndex)
        {
            this.areaIndex = areaIndex;
        }

        public EFeatureStatus GetFeatureStatus(User user)
        {
            MapProgressService mapProgressService = GlobalContext.GetService<MapProgressService>();
            // The passed user is not consulted; the index comes from the global service.
            int currentAreaIndex = mapProgressService.GetCurrentAreaIndex();
            if (currentAreaIndex < areaIndex)
                return EFeatureStatus.LOCKED;
            return EFeatureStatus.UNLOCKED;
        }
    }
}
