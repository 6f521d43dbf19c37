/*
 * Barrier whose answer is a settable Status, ignoring the user; a change takes effect at the next
 * FeatureService re-evaluation.
 */
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Entities
{
    public class SimpleBarrier : IFeatureBarrier
    {
        public EFeatureStatus Status { get; set; }

        public SimpleBarrier(EFeatureStatus status)
        {
            Status = status;
        }

        public EFeatureStatus GetFeatureStatus(User user)
        {
            return Status;
        }
    }
}
