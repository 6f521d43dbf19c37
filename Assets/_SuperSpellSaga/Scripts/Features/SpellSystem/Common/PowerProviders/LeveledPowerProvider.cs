/*
 * Scales the cast power by a fixed multiplier. Only when basePower is non-zero does it add the
 * amount SpellDefinition.GetCalculatedPower derives from the spell level and basePower. Example:
 * power 10 with multiplier 2 and basePower 0 gives 20.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.PowerProviders
{
    public class LeveledPowerProvider : IPowerProvider
    {
        private readonly int basePower;
        private readonly int multiplier;

        public LeveledPowerProvider(int basePower, int multiplier)
        {
            this.basePower = basePower;
            this.multiplier = multiplier;
        }

        public int GetPower(SpellCastTargetVO data)
        {
            int calculatedPower = data.Power * multiplier;
            if (basePower != 0)
            {
                calculatedPower += EffectSystem.VOs.SpellDefinition.GetCalculatedPower(data.CastData.SpellLevel, basePower);
            }
            return calculatedPower;
        }
    }
}
