/*
 * Wraps another effect definition in SpellEffectPerChainEntrySpellEffect. It passes along the
 * executions-per-entry count, the tick interval and a freshly built inner effect.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{

    [CreateAssetMenu(fileName = "SpellEffect_EffectPerChainEntry", menuName = "SuperSpellSaga/Spells/Effects/Effect per chain entry", order = 69)]
    public class EffectPerChainEntrySpellEffectDefinition : ASpellEffectDefinition
    {
        [SerializeField]
        private ASpellEffectDefinition effect;
        [SerializeField]
        private ObscuredInt executionPerEntry;
        [SerializeField]
        private ObscuredInt intervalTicks;

        public override ISpellEffect GetEffect()
        {
            // The inner definition builds a new effect on each call. The effect field must be
            // assigned, because it is dereferenced without a null check.
            return new SpellEffectPerChainEntrySpellEffect(executionPerEntry, intervalTicks, effect.GetEffect());
        }
    }
}
