/*
 * Asset definition that hands out a new SpecialDamageEnergyBasedEffect for each GetEffect call; it
 * has no serialized settings of its own.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_SpecialEnergyBasedDamage", menuName = "SuperSpellSaga/Spells/Effects/Special Damage/Energy", order = 69)]
    public class SpecialEnergyBasedDamageEffectDefinition : ASpellEffectDefinition
    {
        public override ISpellEffect GetEffect()
        {
            // A new instance per call, so effects created from the same asset never share state.
            return new SpecialDamageEnergyBasedEffect();
        }
    }
}
