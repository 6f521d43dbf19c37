/*
 * Answers queries about players' game grids for match logic: looking up entries, finding free
 * columns or rows, choosing random empty cells, counting tokens and testing whether spell entries
 * have a matching orthogonal neighbour. Grids come from the injected GridModel, while the local
 * player, the per-owner randomizer and the spell chain rule set are fetched from GlobalContext on
 * each call. Every random choice uses the randomizer of the grid's owner, so picks on one player's
 * grid draw from that owner's sequence. Temporary lists for random picks are borrowed from
 * ListPool and handed back before the method returns.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Utils;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Services
{
    public class GridService : IService
    {
        /// <summary>
        /// Source of the grids; GetLocalPlayerGrid and GetEntries look players up in it.
        /// </summary>
        private readonly GridModel model;

        public GridService(GridModel model)
        {
            this.model = model;
        }

        public IGameGrid GetLocalPlayerGrid()
        {
            return model.GetGrid(GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer());
        }

        /// <summary>
        /// Linear scan over all entries; returns null when no entry has the id.
        /// </summary>
        public IGridEntry GetEntryById(IGameGrid grid, ObscuredInt entryId)
        {
            foreach (var entry in grid.GetEntries())
            {
                if (entry.Id == entryId)
                {
                    return entry;
                }
            }

            return null;
        }

        public IEnumerable<ObscuredInt> GetFreeColumns(IGameGrid grid)
        {
            for (int x = 0; x < grid.Width; x++)
            {
                if (!grid.IsColumnFull(x))
                {
                    yield return x;
                }
            }
        }

        /// <summary>
        /// A full grid has no free column, so any column in the grid's width is picked instead;
        /// otherwise the pick is uniform over the columns reported free by GetFreeColumns.
        /// </summary>
        public int GetRandomFillableColumn(IGameGrid grid)
        {
            var randomGenerator = GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(grid.Owner);
            if (grid.IsFull)
            {
                return randomGenerator.Range(0, grid.Width);
            }

            var freeColumns = ListPool<ObscuredInt>.Get();
            freeColumns.AddRange(GlobalContext.GetService<GridService>().GetFreeColumns(grid));

            var value = freeColumns[randomGenerator.Range(0, freeColumns.Count)];
            // The chosen value is read out before the list goes back to the pool.
            ListPool<ObscuredInt>.Pool(freeColumns);
            return value;
        }

        /// <summary>
        /// Counts spell attachments whose entry has a matching neighbour and stops as soon as the
        /// count reaches the requirement; e.g. with a requirement of 2 and attachments matching,
        /// not matching, matching, it returns true on the third. With no matches it returns false.
        /// </summary>
        public ObscuredBool HasMatchCount(IGameGrid grid, ObscuredInt requiredMatchCount)
        {
            var count = 0;
            foreach (var attachment in grid.GetSpecificAttachments<SpellEntryAttachment>())
            {
                if (HasSpellMatch(grid, attachment.GridEntry))
                {
                    count++;
                    if (count >= requiredMatchCount)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only the Y+1, X-1 and X+1 neighbours are candidates; Y-1 is never checked. Returns
        /// GridCoordinates.Undefined when none of them is empty.
        /// </summary>
        public GridCoordinates GetEmptyNeighborCoordinate(IGameGrid grid, IGridEntry entry)
        {
            var list = new List<GridCoordinates>();

            AddEmptyNeighbor(grid, list, entry.Coordinates.X, entry.Coordinates.Y + 1);
            AddEmptyNeighbor(grid, list, entry.Coordinates.X - 1, entry.Coordinates.Y);
            AddEmptyNeighbor(grid, list, entry.Coordinates.X + 1, entry.Coordinates.Y);

            if (list.Count > 0)
            {
                return list[GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(grid.Owner).Range(0, list.Count)];
            }

            return GridCoordinates.Undefined;
        }

        /// <summary>
        /// No lower bound on y is tested, since callers only pass the entry's own row or the row
        /// above it.
        /// </summary>
        private static void AddEmptyNeighbor(IGameGrid grid, ICollection<GridCoordinates> list, int x, int y)
        {
            if (x >= 0 && x < grid.Width && y < grid.Height && grid.GetEntry(x, y) == null)
            {
                list.Add(new GridCoordinates(x, y));
            }
        }

        /// <summary>
        /// Off-grid neighbour lookups rely on IsSpellMatch treating a null neighbour as no match.
        /// </summary>
        public ObscuredBool HasSpellMatch(IGameGrid grid, IGridEntry a)
        {
            return IsSpellMatch(a, grid.GetEntry(a.Coordinates.X - 1, a.Coordinates.Y)) ||
                   IsSpellMatch(a, grid.GetEntry(a.Coordinates.X + 1, a.Coordinates.Y)) ||
                   IsSpellMatch(a, grid.GetEntry(a.Coordinates.X, a.Coordinates.Y - 1)) ||
                   IsSpellMatch(a, grid.GetEntry(a.Coordinates.X, a.Coordinates.Y + 1));
        }

        /// <summary>
        /// True only when both share a mana type id and at least one of them is a spell attachment.
        /// </summary>
        public ObscuredBool IsSpellMatchSimple(IGridEntryAttachment a, IGridEntryAttachment b)
        {
            if (a.ManaType.Id != b.ManaType.Id)
            {
                return false;
            }

            if (a is SpellEntryAttachment || b is SpellEntryAttachment)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds a throwaway two-entry chain owned by a's grid owner and lets the match's rule set
        /// decide, so adjacency matching follows the same rules as player-built chains.
        /// </summary>
        public ObscuredBool IsSpellMatch(IGridEntry a, IGridEntry b)
        {
            if (b == null)
            {
                return false;
            }

            var spellChain = new SpellChain(a.Grid.Owner);
            spellChain.Entries.Add(a);
            spellChain.Entries.Add(b);

            return GlobalContext.GetModel<IMatchPlayerInputModel>().SpellChainRuleSet.IsSpellChainValid(spellChain, true);
        }

        /// <summary>
        /// Empty cells are skipped, so the result can be shorter than the coordinate list; it is a
        /// fully built list rather than a lazy sequence.
        /// </summary>
        public IEnumerable<IGridEntry> GetEntries(SuperSpellPlayer player, IEnumerable<GridCoordinates> coordinates)
        {
            var grid = model.Grids[player];
            var entries = new List<IGridEntry>();

            foreach (var coordinate in coordinates)
            {
                var entry = grid.GetEntry(coordinate);
                if (entry != null)
                {
                    entries.Add(entry);
                }
            }

            return entries;
        }

        /// <summary>
        /// Returns -1 when every cell in the row is occupied.
        /// </summary>
        public ObscuredInt GetEmptyColumnInRow(IGameGrid grid, int row)
        {
            var randomGenerator = GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(grid.Owner);

            var possibleColumn = ListPool<int>.Get();
            for (var column = 0; column < grid.Width; column++)
            {
                if (grid.GetEntry(column, row) == null)
                {
                    possibleColumn.Add(column);
                }
            }

            var randomColumn = -1;
            if (possibleColumn.Count > 0)
            {
                randomColumn = possibleColumn[randomGenerator.Range(0, possibleColumn.Count)];
            }

            ListPool<int>.Pool(possibleColumn);
            return randomColumn;
        }

        public ObscuredInt GetEmptyRowInColumn(IGameGrid grid, int column)
        {
            // Scans down from the top row while cells are empty, keeping the lowest empty row of
            // that run. E.g. height 5 with rows 0 and 1 filled: rows 4, 3, 2 are empty, row 1
            // stops the loop, giving 2.
            var emptyRow = grid.Height - 1;

            for (var row = emptyRow; row >= 0; row--)
            {
                if (grid.GetEntry(column, row) != null)
                {
                    break;
                }

                emptyRow = row;
            }

            // If the top row itself is occupied the loop breaks at once with emptyRow still at the
            // top, and this check turns that into -1.
            if (grid.GetEntry(column, emptyRow) != null)
            {
                return -1;
            }

            return emptyRow;
        }

        /// <summary>
        /// With no token given, every token attachment is counted; otherwise only those whose
        /// definition id matches.
        /// </summary>
        public ObscuredInt GetTokenCount(IGameGrid grid, TokenDefinition token = null)
        {
            ObscuredInt value = 0;
            foreach (GridEntry gridEntry in grid.GetEntries())
            {
                if (gridEntry.Attachment is Scrolls.impl.TokenEntryAttachment tokenEntryAttachment)
                {
                    if (token == null || token.Id == tokenEntryAttachment.Definition.Id)
                    {
                        value++;
                    }
                }
            }
            return value;
        }
        
        /// <summary>
        /// Picks any cell, occupied or not.
        /// </summary>
        public GridCoordinates GetRandomCoordinates(IGameGrid grid)
        {
            var randomizer = GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(grid.Owner);
            return new GridCoordinates(randomizer.Range(0, grid.Width), randomizer.Range(0, grid.Height));
        }
    }
}
