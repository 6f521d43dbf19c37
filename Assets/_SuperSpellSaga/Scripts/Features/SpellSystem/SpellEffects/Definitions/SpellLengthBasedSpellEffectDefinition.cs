/*
 * Definition for a switch effect that picks between two configured effects by spell length: it
 * builds both child effects eagerly from their own definitions and hands them, with the required
 * length, to a new SpellLengthBasedSpellEffect.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_ChanceBased", menuName = "SuperSpellSaga/Spells/Effects/Switches/Spell Length", order = 83)]
    public class SpellLengthBasedSpellEffectDefinition : ASpellEffectDefinition
    {
        [SerializeField]
        private ObscuredInt requiredSpellLength;
         
        [SerializeField]
        private ASpellEffectDefinition successSpell;
        
        [SerializeField]
        private ASpellEffectDefinition failSpell;

        public override ISpellEffect GetEffect()
        {
            return new SpellLengthBasedSpellEffect(requiredSpellLength, Get(successSpell), Get(failSpell));
        }

        /// <summary>
        /// Returns null for an unassigned slot instead of throwing, so an asset may leave the
        /// success or fail branch empty and the effect then receives null for that branch.
        /// </summary>
        private ISpellEffect Get(ASpellEffectDefinition spellEffectDefinition)
        {
            if (spellEffectDefinition != null)
            {
                return spellEffectDefinition.GetEffect();
            }

            return null;
        }
    }
}
