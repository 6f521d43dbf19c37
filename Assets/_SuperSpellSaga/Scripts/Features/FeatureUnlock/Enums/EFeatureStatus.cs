/*
 * Whether a feature is available; LOCKED is the default value 0.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums
{
    public enum EFeatureStatus
    {
        LOCKED,
        UNLOCKED
    }
}
