/*
 * Asset definition for a fixed damage effect: the three serialized fields are passed unchanged
 * into a new LeveledFixedDamageEffect on each GetEffect call.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_SpecialLeveledFixedDamage", menuName = "SuperSpellSaga/Spells/Effects/Special Damage/Leveled Fix", order = 76)]
    public class SpecialLeveledFixedDamageEffectDefinition : ASpellEffectDefinition
    {
        /// <summary>
        /// Damage amount; it is zero when left unset in the asset.
        /// </summary>
        [SerializeField]
        private ObscuredInt damage;
        
        /// <summary>
        /// Both flags default to true, so a fresh asset triggers on-hit handling and counts as
        /// damage unless they are cleared.
        /// </summary>
        [SerializeField]
        private ObscuredBool doTriggerOnHit = true;

        [SerializeField]
        private ObscuredBool doHandleAsDamage = true;

        public override ISpellEffect GetEffect()
        {
            return new LeveledFixedDamageEffect(damage, doTriggerOnHit, doHandleAsDamage);
        }
    }
}
