/*
 * Selects whether a modifier changes spell power or total spell power.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers
{
    public enum ESpellPowerModifierModes
    {
        SpellPower,
        TotalSpellPower
    }
}
