/*
 * Builds a HealLostEnergySpellEffect from a heal percentage and a scaled heal cap, which default
 * to 50 and 350.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_HealLostEnergy", menuName = "SuperSpellSaga/Spells/Effects/Heal/Heal Lost %", order = 72)]
    public class HealLostEnergySpellEffectDefinition : ASpellEffectDefinition
    {
        [SerializeField]
        private ObscuredInt healPercentage = 50;
        [SerializeField]
        private ObscuredInt scaledHealCap = 350;

        public override ISpellEffect GetEffect()
        {
            // The constructor takes the cap first and the percentage second, the reverse of the
            // field order above.
            return new HealLostEnergySpellEffect(scaledHealCap, healPercentage);
        }
    }
}
