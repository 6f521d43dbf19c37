/*
 * Rule that decides, for a given user, whether a feature is locked or unlocked.
 */
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Entities
{
    public interface IFeatureBarrier
    {
        EFeatureStatus GetFeatureStatus(User user);
    }
}
