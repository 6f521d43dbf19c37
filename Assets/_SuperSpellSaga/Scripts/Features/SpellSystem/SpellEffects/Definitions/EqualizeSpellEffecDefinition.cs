/*
 * Builds an EqualizeSpellEffect from a mana type and a per-element damage value, both set on the
 * asset.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_Equalize", menuName = "SuperSpellSaga/Spells/Effects/Equalize Elements", order = 69)]
    public class EqualizeSpellEffecDefinition : ASpellEffectDefinition
    {
        [SerializeField]
        private ManaDefinition manaType;
        [SerializeField]
        private ObscuredInt damagePerElement = 0;

        public override ISpellEffect GetEffect()
        {
            return new EqualizeSpellEffect(manaType, damagePerElement);
        }
    }
}
