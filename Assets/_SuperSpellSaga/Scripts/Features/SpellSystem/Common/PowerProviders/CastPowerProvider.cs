/*
 * Passes the cast's own Power through unchanged as the effect's power.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.PowerProviders
{
    public class CastPowerProvider : IPowerProvider
    {
        public int GetPower(SpellCastTargetVO data)
        {
            return data.Power;
        }
    }
}
