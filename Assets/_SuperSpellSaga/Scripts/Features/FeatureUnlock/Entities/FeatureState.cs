/*
 * Mutable per-feature record owned by FeatureService. Status is the effective value, BarrierStatus
 * is the barrier's latest answer, and StatusOverride, when set, replaces that answer.
 */
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;

namespace Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Entities
{
    public class FeatureState
    {
        public readonly EFeatures Feature;
        public EFeatureStatus Status { get; set; }
        public EFeatureStatus BarrierStatus { get; set; }
        public EFeatureStatus? StatusOverride { get; set; }
        public readonly IFeatureBarrier Barrier;

        public FeatureState(EFeatures feature, EFeatureStatus status, IFeatureBarrier barrier)
        {
            Feature = feature;
            Status = status;
            // Both start equal to the given status; FeatureService.RegisterFeature then sets
            // Status to LOCKED.
            BarrierStatus = status;
            Barrier = barrier;
            StatusOverride = null;
        }
    }
}
