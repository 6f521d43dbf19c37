/*
 * Events that fire spell effects; IActiveSpellEffect.Deactivate receives one alongside its trigger
 * data.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers
{
    public enum ESpellEffectTriggers
    {
        OnCast,
        OnHit,
        OnBlock,
        OnCancel,
        OnTimeOut,
        OnCastStart,
        OnNonDamageHit,
        OnBlocked,
        OnDamageTaken,
        OnSpellBroken,
    }
}
