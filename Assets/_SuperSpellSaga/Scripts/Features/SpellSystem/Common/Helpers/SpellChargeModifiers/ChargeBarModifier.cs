/*
 * Adds a fixed amount to a charge-bar value whatever the player or spell; a modifier of 2 turns 8
 * into 10.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.SpellChargeModifiers
{
    public class ChargeBarModifier : IPlayerModifier<ObscuredInt>
    {
        private readonly ObscuredInt modifier;

        public ChargeBarModifier(ObscuredInt modifier)
        {
            this.modifier = modifier;
        }

        public ObscuredInt Modify(SuperSpellPlayer player, SpellDefinition spell, ObscuredInt value) => value + modifier;
    }
}
