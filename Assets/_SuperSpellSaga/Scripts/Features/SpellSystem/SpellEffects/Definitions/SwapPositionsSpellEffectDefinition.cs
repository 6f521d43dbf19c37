/*
 * Destroys a capped number of random grid entries and then puts each destroyed attachment back for
 * its owner at the coordinate of the next destroyed entry, so the entries trade places in a ring.
 * GetEffect wraps a destroy effect in OnSpellEffectSuccessfullSpellEffect and hands it
 * GetFollowupEffect as a factory. That factory receives the destroy effect's result and turns it
 * into one respawn effect per destroyed entry, run as a sequence.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.TargetSelection.TargetSelectors.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_SwapPosition", menuName = "SuperSpellSaga/Spells/Effects/Swap Position")]
    public class SwapPositionsSpellEffectDefinition : ASpellEffectDefinition
    {
        [SerializeField] ManaDefinition manaType;
        [SerializeField] private EDestructionSources source;
        /// <summary>
        /// Caps how many random entries the selector may pick; the default of 2 gives a plain
        /// two-way swap.
        /// </summary>
        [SerializeField] private ObscuredInt count = 2;
        
        public override ISpellEffect GetEffect()
        {
            IGridEntrySelector entrySelectorDecorator = new MaximalAmountGridEntrySelectorDecorator(new RandomGridEntrySelector(), count);
            
            return new OnSpellEffectSuccessfullSpellEffect(new DestroyGridEntriesSpellEffect(entrySelectorDecorator, manaType, source), GetFollowupEffect);
        }

        private ISpellEffect GetFollowupEffect(ISpellEffectResult result)
        {
            return new SpellEffectSequence(GetRespawnSpellEffects(result));
        }

        private ISpellEffect[] GetRespawnSpellEffects(ISpellEffectResult result)
        {
            var effectList = new List<ISpellEffect>();

            // Any result that is not a destroy result yields no respawns and falls through to the
            // empty-effect case below.
            if (result is DestroyGridEntriesSpellEffect.DestroyEntriesSpellEffectResult destroyResult)
            {
                int i = 0;
                foreach (var entryVo in destroyResult.DestroyeGridEntries)
                {
                    // Takes the coordinate of the following entry, wrapping at the end. With
                    // entries A, B, C, A respawns at B's cell, B at C's and C at A's. With a
                    // single entry, (0+1)%1 is 0, so it respawns at its own cell.
                    var coordinate = destroyResult.DestroyeGridEntries[(i + 1) % destroyResult.DestroyeGridEntries.Count].Coordinate;
                    effectList.Add(new RespawnEntrySpellEffect(new StaticTargetSelector(entryVo.Owner), coordinate, entryVo.Attachment));
                    i++;
                }
            }

            // When nothing was destroyed, an EmptySpellEffect is added so the sequence is never
            // built from an empty array.
            if (effectList.Count == 0)
            {
                effectList.Add(new EmptySpellEffect());
            }
            
            return effectList.ToArray();
        }
    }
}
