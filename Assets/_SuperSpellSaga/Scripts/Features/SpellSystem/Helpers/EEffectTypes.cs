/*
 * Categories of spell effects, from damage and buffs to status gains.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers
{
    public enum EEffectTypes
    {
        Damage,
        Buff,
        Debuff,
        Shield,
        Defensive,
        Heal,
        StatusEffectGain
    }
}
