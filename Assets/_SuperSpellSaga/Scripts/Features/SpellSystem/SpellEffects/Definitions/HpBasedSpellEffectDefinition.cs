/*
 * Builds an HpBasedSpellEffect from two optional effect definitions, one for the more-hp case and
 * one for the less-hp case.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_HpBased", menuName = "SuperSpellSaga/Spells/Effects/Switches/Hp Based Effect", order = 72)]
    public class HpBasedSpellEffectDefinition : ASpellEffectDefinition
    {
        [SerializeField]
        private ASpellEffectDefinition moreHpEffect;
        [SerializeField]
        private ASpellEffectDefinition lessHpEffect;

        public override ISpellEffect GetEffect()
        {
            // Either definition may be left unassigned. An unassigned one becomes a null argument
            // instead of causing a dereference of null.
            return new HpBasedSpellEffect(moreHpEffect != null ? moreHpEffect.GetEffect() : null, lessHpEffect != null ? lessHpEffect.GetEffect() : null);
        }
    }
}
