/*
 * A decorator that runs the wrapped selector and then shuffles the whole result list in place with
 * a Fisher-Yates pass. The shuffle is seeded from the grid owner's randomizer, so the same seed
 * and the same input list always give the same order.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Selectors.EntrySelectors.impl
{
    public class RandomizedGridEntrySelectorDectorator : IGridEntrySelector
    {
        private readonly IGridEntrySelector selector;

        public RandomizedGridEntrySelectorDectorator(IGridEntrySelector selector)
        {
            this.selector = selector;
        }

        public void SelectEntries(IGameGrid grid, GridCoordinates sourceCoordinate, List<IGridEntry> result)
        {
            selector.SelectEntries(grid, sourceCoordinate, result);
            RandomGenerator randomGenerator = GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(grid.Owner);
            // Only the Seed value is read, and a fresh System.Random is built from it on each
            // call, so two calls made while the seed is unchanged shuffle identically.
            Shuffle(result, (int)randomGenerator.Seed);
        }

        private void Shuffle<T>(List<T> list, int seed)
        {
            System.Random rng = new System.Random(seed);
            int count = list.Count;
            while (count > 1)
            {
                count--;
                // Next(count + 1) picks an index from 0 to count inclusive, which lets an element
                // stay where it is. For a three-item list, the first pass swaps index 2 with index
                // 0, 1 or 2.
                int rnd = rng.Next(count + 1);
                T value = list[rnd];
                list[rnd] = list[count];
                list[count] = value;
            }
        }
    }
}
