/*
 * An asset that builds a SpellPowerVsHpSpellEffect from two child effect definitions, one used for
 * the more-HP case and one for the less-HP case. Each GetEffect call asks both children for their
 * effects and wraps them in a new instance.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects
{
    [CreateAssetMenu(fileName = "SpellEffect_SpellPowerVsHp", menuName = "SuperSpellSaga/Spells/Effects/Switches/Spellpower Vs Hp Effect")]
    public class SpellpowerVsHpSpellEffectDefinition : ASpellEffectDefinition
    {
        [SerializeField]
        private ASpellEffectDefinition moreHpEffect;

        [SerializeField]
        private ASpellEffectDefinition lessHpEffect;

        public override ISpellEffect GetEffect()
        {
            // An unassigned slot passes null rather than throwing, so either branch can be left
            // empty. Unity's overloaded != also treats a destroyed asset as null.
            return new SpellPowerVsHpSpellEffect(
                moreHpEffect != null ? moreHpEffect.GetEffect() : null,
                lessHpEffect != null ? lessHpEffect.GetEffect() : null);
        }
    }
}
