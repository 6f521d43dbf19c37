/*
 * Variant of the all-players target definition whose GetSpellEffect hook returns a new
 * NonDamageSpellEffect.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_NonDamageAllPlayersTargetSpellEffectDefinition", menuName = "SuperSpellSaga/Spells/Targets/Non-Damage All Players", order = 78)]
    public class NonDamageAllPlayersTargetSpellEffectDefinition : AllPlayersTargetSpellEffectDefinition
    {
        /// <summary>
        /// Overrides the base definition's hook and returns a new instance on each call.
        /// </summary>
        protected override ISpellEffect GetSpellEffect()
        {
            return new NonDamageSpellEffect();
        }
    }
}
