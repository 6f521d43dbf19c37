/*
 * Clears a fixed number of randomly chosen cells on each target's grid and reports every chosen
 * cell. For each target, the cells are picked with that target player's match randomizer. A
 * destroy request goes out through DestroyGridEntrySignal only where the cell holds an entry. All
 * chosen coordinates, hits and misses alike, are gathered into one
 * ClearCoordinateSpellEffectResult passed to FinishExecution.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    public class ClearGridCoordinateSpellEffect : ASpellEffect
    {
        private readonly ObscuredInt count;
        private readonly EDestructionSources source;
        private readonly ManaDefinition manaType;

        /// <summary>
        /// Rebuilt at the start of each Execute, so it only holds the picks of the latest run.
        /// </summary>
        private List<GridCoordinates> coordinates;

        public ClearGridCoordinateSpellEffect(ObscuredInt count, EDestructionSources source, ManaDefinition manaType)
        {
            this.count = count;
            this.source = source;
            this.manaType = manaType;
        }

        public override void Execute(SpellCastVO castVo)
        {
            coordinates = new List<GridCoordinates>();

            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                //-------------------------------
                // DETERMINE TARGET COORDINATES
                //-------------------------------

                IGameGrid grid = GlobalContext.GetModel<IGridModel>().GetGrid(target.Player);
                // Uses the target's randomizer rather than the caster's.
                RandomGenerator randomizer = GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(target.Player);

                // A count of zero or below picks no cells for this target.
                int clearCount = (int)count;

                // Picks are independent, so the same cell can come up more than once in one run.
                while (clearCount-- > 0)
                {
                    ObscuredInt x = randomizer.Range(0, grid.Width);
                    ObscuredInt y = randomizer.Range(0, grid.Height);

                    GridCoordinates gridCoordinates = new GridCoordinates(x, y);
                    // Recorded before the entry check, so empty cells also appear in the result.
                    coordinates.Add(gridCoordinates);

                    IGridEntry gridEntry = grid.GetEntry(gridCoordinates);

                    if (gridEntry != null)
                    {
                        // The destruction carries the caster and the configured mana type, even
                        // though the grid belongs to the target.
                        GridEntryDestroyEventVO vo = new GridEntryDestroyEventVO(source, castVo.Caster, manaType);
                        GlobalContext.GetSignal<DestroyGridEntrySignal>().Dispatch(gridEntry, vo);
                    }
                }
            }

            ClearCoordinateSpellEffectResult result = new ClearCoordinateSpellEffectResult();
            // Example: count 3 and two targets give six coordinates, the first three from the
            // first target's grid. The list carries no grid owner, so order is the only link back.
            result.coordinates.AddRange(coordinates);

            FinishExecution(result);
        }

        public override ISpellEffect Clone()
        {
            return new ClearGridCoordinateSpellEffect(count, source, manaType);
        }
    }
}
