/*
 * Asset with no settings whose GetEffect returns a new FailedSpellEffect on every call.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_Failed", menuName = "SuperSpellSaga/Spells/Effects/Failed", order = 70)]
    public class FailedSpellEffectDefinition : ASpellEffectDefinition
    {
        public override ISpellEffect GetEffect()
        {
            // The result is a new instance each call, with nothing configured on it.
            return new FailedSpellEffect();
        }
    }
}
