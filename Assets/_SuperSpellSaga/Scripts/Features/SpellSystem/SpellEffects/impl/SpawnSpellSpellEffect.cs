/*
 * Spawns one spell card on each target's player grid by dispatching a SpawnGridEntrySignal; the
 * spawn itself is left to that signal's listeners. The public constructors cover two setups: a
 * single spell with a level offset, or a list of spells with offset zero and an optional random
 * choice. Both lead into the private constructor that Clone also uses. The effect finishes
 * synchronously: Failure when there are no spells, Success otherwise.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Spawns a spell card on the grid of each target, at the given cell or (with an undefined
    /// cell) wherever the grid puts it. The card has the level of the cast's card plus the level
    /// delta. From several spells either the first is taken or, when picking at random, one drawn
    /// with the target's match randomizer.
    /// </summary>
    public class SpawnSpellSpellEffect : ASpellEffect
    {
        private readonly List<SpellDefinition> spells;
        private readonly ESpawnSources source;
        private readonly GridCoordinates coordinate;
        private readonly ObscuredInt levelDelta;
        private readonly bool pickRandom;

        public SpawnSpellSpellEffect(SpellDefinition spell, ESpawnSources source, GridCoordinates coordinate, ObscuredInt levelDelta)
            : this(new List<SpellDefinition> { spell }, source, coordinate, levelDelta, false)
        {
        }

        /// <summary>
        /// The array is copied into a new list, so changing the array afterwards does not change
        /// the spells of this effect.
        /// </summary>
        public SpawnSpellSpellEffect(SpellDefinition[] spells, ESpawnSources source, GridCoordinates coordinate, bool pickRandom = false)
            : this(new List<SpellDefinition>(spells), source, coordinate, 0, pickRandom)
        {
        }

        private SpawnSpellSpellEffect(List<SpellDefinition> spells, ESpawnSources source, GridCoordinates coordinate, ObscuredInt levelDelta, bool pickRandom)
        {
            this.spells = spells;
            this.source = source;
            this.coordinate = coordinate;
            this.levelDelta = levelDelta;
            this.pickRandom = pickRandom;
        }

        public override void Execute(SpellCastVO castVo)
        {
            // Guards the spells[0] access below; the array constructor given an empty array ends
            // up here.
            if (spells.Count == 0)
            {
                FinishExecution(DefaultSpellEffectResult.Failure);
                return;
            }

            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                // Drawn anew for every target, so with pickRandom different targets can receive
                // different spells.
                SpellDefinition spell = pickRandom
                    ? GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(target.Player).GetRandom(spells)
                    : spells[0];
                // Offset from the cast's card level, e.g. a level 3 card with levelDelta -1 spawns
                // at level 2; the array constructor always uses an offset of 0.
                ObscuredInt level = castVo.Card.Level + levelDelta;

                GridEntrySpawnVO spawnVo = new GridEntrySpawnVO(source, (int) spell.Id, target.Player, castVo.EffectProxy, new SpellEntryAttachment(new SimpleSpellCard(level, spell)));
                // Only a valid cell is copied into the spawn data; otherwise its coordinates are
                // not set here.
                if (coordinate.IsValid())
                {
                    spawnVo.CoordinateX = coordinate.X;
                    spawnVo.CoordinateY = coordinate.Y;
                }

                GlobalContext.GetSignal<GridSystem.Signals.SpawnGridEntrySignal>().Dispatch(spawnVo);
            }

            FinishExecution(DefaultSpellEffectResult.Success);
        }

        public override ISpellEffect Clone()
        {
            // Passes the same list instance, so the clone shares it with the original.
            return new SpawnSpellSpellEffect(spells, source, coordinate, levelDelta, pickRandom);
        }
    }
}
