/*
 * Asset with no settings whose GetEffect returns a new EmptySpellEffect each time.
 * LevelUpSpellsForManaSpellEffectDefinition also uses that effect as the closing step of its
 * sequence.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_Empty", menuName = "SuperSpellSaga/Spells/Effects/Empty", order = 69)]
    public class EmptySpellEffectDefinition : ASpellEffectDefinition
    {
        public override ISpellEffect GetEffect()
        {
            // The result is a new instance each call, with nothing configured on it.
            return new EmptySpellEffect();
        }
    }
}
