/*
 * Builds an ExecuteOnceSpellEffect from a required success effect definition and an optional fail
 * effect definition.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_Once", menuName = "SuperSpellSaga/Spells/Effects/Switches/Once Effect", order = 69)]
    public class ExecuteOnceSpellEffectDefinition : ASpellEffectDefinition
    {
        [SerializeField]
        private ASpellEffectDefinition successEffect;
        [SerializeField]
        private ASpellEffectDefinition failEffect;

        public override ISpellEffect GetEffect()
        {
            // successEffect is dereferenced directly and must be assigned. A missing failEffect is
            // passed on as a null effect.
            return new ExecuteOnceSpellEffect(successEffect.GetEffect(), failEffect != null ? failEffect.GetEffect() : null);
        }
    }
}
