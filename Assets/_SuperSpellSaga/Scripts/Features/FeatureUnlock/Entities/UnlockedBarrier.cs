/*
 * Barrier that reports UNLOCKED for every user; FeatureService attaches it to states it creates on
 * demand for an override.
 */
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Entities
{
    public class UnlockedBarrier : IFeatureBarrier
    {
        public EFeatureStatus GetFeatureStatus(User user)
        {
            return EFeatureStatus.UNLOCKED;
        }
    }
}
