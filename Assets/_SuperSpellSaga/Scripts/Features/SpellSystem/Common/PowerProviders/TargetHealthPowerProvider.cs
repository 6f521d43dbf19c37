/*
 * Uses the target player's current Hitpoints directly as the power value.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.PowerProviders
{
    public class TargetHealthPowerProvider : IPowerProvider
    {
        public int GetPower(SpellCastTargetVO data)
        {
            return data.Player.Hitpoints;
        }
    }
}
