/*
 * Builds a two-step sequence. First comes a MirrorDamageSpellEffect set up with multiplier, damage
 * cap, blockability and damage dealer. Then comes a visuals effect spawning from a clone of the
 * configured prefab visualizer.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using static Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.MirrorDamageSpellEffect;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_MirrorDamage", menuName = "SuperSpellSaga/Spells/Effects/Mirror Damage", order = 77)]
    public class MirrorDamageSpellEffectDefinition : ASpellEffectDefinition
    {
        [SerializeField]
        private ObscuredInt multiplier = 1;
        /// <summary>
        /// Defaults to -1 and is passed to the effect unchanged.
        /// </summary>
        [SerializeField]
        private ObscuredInt damageCap = -1;
        [SerializeField]
        private bool isBlockable;
        [SerializeField]
        private DealerTypes damageDealer;
        [SerializeField]
        private PrefabVisualizer visualizer;

        public override ISpellEffect GetEffect()
        {
            // The mirror damage step comes before the visuals step in the sequence.
            return new SpellEffectSequence(
                    new MirrorDamageSpellEffect(multiplier, damageCap) { IsBlockable = isBlockable, DamageDealer = damageDealer },
                    new VisualsSpawnerSpellEffect(visualizer.Clone()));
        }
    }

}
