/*
 * Definition that destroys random mana entries and, if the destroy succeeds, spawns new mana
 * cards. GetEffect builds a sequence of destroy audio followed by a destroy step wrapped in
 * OnSpellEffectSuccessfullSpellEffect, which receives GetFollowupEffect as the factory for what
 * comes next. The follow-up reads the destroy result to reuse the freed coordinates, then lists
 * spawn audio, a target change and the spawn.
 */
using System.Collections.Generic;
using Collections.Filtering.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Selectors.EntrySelectors.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    [CreateAssetMenu(fileName = "SpellEffect_DestroyAndSpawnMana", menuName = "SuperSpellSaga/Spells/Effects/Destroy/Destroy and spawn mana", order = 68)]
    public class DestroyAndSpawnManaSpellEffectDefinition : ASpellEffectDefinition
    {
        [SerializeField]
        private ObscuredInt destroyCount = 1;
        
        [SerializeField]
        private ManaDefinition manaType;
        
        [SerializeField]
        private ManaDefinition[] destroyManaTypes;
        
        [SerializeField]
        private ManaDefinition[] spawnManaTypes;
        
        [SerializeField]
        private ObscuredInt spawnCount = 1;
        
        [SerializeField]
        private ESpawnSources spawnSource;
        
        [SerializeField]
        private EDestructionSources destructionSource;

        /// <summary>
        /// When false, the coordinates of the destroyed entries are passed on to the spawn effect.
        /// </summary>
        [SerializeField]
        [Tooltip("If true, the spawned mana is not spawned at the same coordinate as the destroyed mana")]
        protected ObscuredBool doIgnoreCoordinates = false;

        [SerializeField]
        protected SpellAudioDefinition destroyAudio;
        
        [SerializeField]
        protected SpellAudioDefinition spawnAudio;

        /// <summary>
        /// Passed to ChangeTargetSpellEffect as it is, including when left unset.
        /// </summary>
        [SerializeField]
        [Tooltip("Optionally overrides the target selection")]
        protected ASpellTargetSelectorDefinition spawnTarget;


        public override ISpellEffect GetEffect()
        {

            //DESTROY
            CompositeFilter<IGridEntry> compositeFilter = new CompositeFilter<IGridEntry>();
            // Only entries whose mana type is in destroyManaTypes are eligible; manaType plays no
            // part in selection and is passed to the destroy effect instead.
            compositeFilter.Add(new ManaTypeGridEntryFilter(destroyManaTypes));
            // Decorator order matters: mana entries are filtered, then put through the randomizing
            // decorator, then capped, so with destroyCount 2 and six eligible entries, two of the
            // six are destroyed.
            IGridEntrySelector selector = new MaximalAmountGridEntrySelectorDecorator(new RandomizedGridEntrySelectorDectorator(new FilteredGridEntrySelectorDecorator(new ManaGridEntrySelector(), compositeFilter)), destroyCount);
            ISpellEffect returnEffect = new SpellEffectSequence(new ISpellEffect[] {new AudioSpellEffect(destroyAudio, null), new OnSpellEffectSuccessfullSpellEffect(new DestroyGridEntriesSpellEffect(selector, manaType, destructionSource), GetFollowupEffect)});

            return returnEffect;
        }
        
        /// <summary>
        /// Called with the destroy effect's result; the list stays empty when coordinates are
        /// ignored or the result is not a DestroyEntriesSpellEffectResult.
        /// </summary>
        private ISpellEffect GetFollowupEffect(ISpellEffectResult result)
        {
            List<GridCoordinates> spawnCoordinates = new List<GridCoordinates>();
            if (!doIgnoreCoordinates)
            {
                var destroyResult = result as DestroyGridEntriesSpellEffect.DestroyEntriesSpellEffectResult;
                if (destroyResult != null)
                {
                    // For example, two entries destroyed at two cells yield a list of those two
                    // coordinates, in the order the result lists them.
                    foreach (var destEntry in destroyResult.DestroyeGridEntries)
                    {
                        spawnCoordinates.Add(destEntry.Coordinate);
                    }
                }
            }
           
            // Spawn audio, target change and spawn are listed in that order; spawnManaTypes,
            // spawnCount and spawnSource come straight from the asset.
            return new SpellEffectSequence(new ISpellEffect[] {new AudioSpellEffect(spawnAudio, null), new ChangeTargetSpellEffect(spawnTarget), new SpawnManaCardSpellEffect(spawnManaTypes, spawnCount, spawnSource, spawnCoordinates)});
        }
    }
}
