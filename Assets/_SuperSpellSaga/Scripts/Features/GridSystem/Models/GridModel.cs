/*
 * Holds the game grid of each player in a match, along with two per-player counters and the grid
 * projector. GetGrid and the IGridModel view both read from the same Grids dictionary.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Models.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models
{
    public class GridModel : AModel, IGridModel
    {
        /// <summary>
        /// All three dictionaries use SuperSpellPlayerComparer, so two player objects that the
        /// comparer treats as equal share one grid and one set of counters.
        /// </summary>
        public readonly Dictionary<SuperSpellPlayer, GameGrid> Grids;
        public readonly Dictionary<SuperSpellPlayer, ObscuredInt> GridBlockedTurnCounter;
        public readonly Dictionary<SuperSpellPlayer, ObscuredInt> NoMatchClearCounter;

        public MatchGridProjector GridProjector { get; set; }

        /// <summary>
        /// Exposes the concrete grids as IGameGrid through the interface. The values are yielded
        /// lazily, so the dictionary must not change while a caller iterates.
        /// </summary>
        IEnumerable<IGameGrid> IGridModel.Grids
        {
            get
            {
                foreach (var grid in Grids.Values)
                    yield return grid;
            }
        }

        public GridModel()
        {
            Grids = new Dictionary<SuperSpellPlayer, GameGrid>(SuperSpellPlayerComparer.Instance);
            GridBlockedTurnCounter = new Dictionary<SuperSpellPlayer, ObscuredInt>(SuperSpellPlayerComparer.Instance);
            NoMatchClearCounter = new Dictionary<SuperSpellPlayer, ObscuredInt>(SuperSpellPlayerComparer.Instance);
        }

        /// <summary>
        /// Returns null rather than throwing when the player has no registered grid, so callers
        /// must check the result.
        /// </summary>
        public IGameGrid GetGrid(SuperSpellPlayer player)
        {
            GameGrid grid;
            if (Grids.TryGetValue(player, out grid))
            {
                return grid;
            }

            return null;
        }
    }
}
