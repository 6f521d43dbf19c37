/*
 * Negates a heal value that is zero or more and keeps negative values as they are, so 5 becomes -5
 * and -5 stays -5.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.HealEffectModifiers
{
    public class NegateHealModifier : AHealEffectModifier
    {
        public override ObscuredInt Modify(SuperSpellPlayer player, SpellDefinition spell, ObscuredInt value)
        {
            return value >= 0 ? (ObscuredInt)(-value) : value;
        }
    }
}
