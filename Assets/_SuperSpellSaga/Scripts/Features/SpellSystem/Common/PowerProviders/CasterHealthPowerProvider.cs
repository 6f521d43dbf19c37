/*
 * Uses the caster's current Hitpoints as power, read from the cast data when GetPower runs.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.PowerProviders
{
    public class CasterHealthPowerProvider : IPowerProvider
    {
        public int GetPower(SpellCastTargetVO data)
        {
            return data.CastData.Caster.Hitpoints;
        }
    }
}
