/*
 * Builds each wave of grid spawns for one player from a spell-card deck and that player's mana
 * drop cycle, using the player's match randomizer. GetWaveCards decides how many cards each
 * unlocked spell category adds to the wave, using wave indices that each category uses only once.
 * SpawnWave then fills the wave's slots in random order with scheduled deck cards, queued
 * leftovers or mana. Spells that find no grid space wait in delayedEntries, and while any wait, no
 * new spell categories are picked. SpawnEntry can steer a spawn next to a matching entry when the
 * grid lacks matches.
 */
using System.Collections.Generic;
using UnityEngine;
using UtilityTester.CardDeckSystem.api;
using Assets._SuperSpellSaga.Scripts.Features.Core.Commands;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Controllers
{
    public class DeckCardWaveProvider : ICardWaveProvider
    {
        /// <summary>
        /// Every deck card, filled once by the constructor; GetScheduledSpellCard reads it and
        /// never removes from it.
        /// </summary>
        private readonly List<ISpellCard> cards;
        /// <summary>
        /// Randomly ordered queue of deck cards waiting to be handed out, refilled one category at
        /// a time by GetScheduledSpellCard.
        /// </summary>
        private readonly List<ISpellCard> scheduledCards;
        /// <summary>
        /// Spell entries that found no grid space, in arrival order; SpawnWave takes from the front
        /// and appends at the back.
        /// </summary>
        private readonly List<BucketEntry> delayedEntries;
        /// <summary>
        /// Match count handed to GridService.HasMatchCount; zero or less turns off the placement
        /// help in SpawnEntry.
        /// </summary>
        private readonly ObscuredInt spawnSupportCount;

        /// <summary>
        /// For each category, the wave indices already taken; kept for the provider's lifetime so
        /// no index is picked twice.
        /// </summary>
        private readonly Dictionary<SpellCategoryDefinition, SpawnWaveIndex> categoryWaveIndicies;
        private readonly List<SpellCategoryDefinition> orderedSpellCategories;
        /// <summary>
        /// Drop-cycle slots not yet drawn in the current round; refilled with every slot once it
        /// empties.
        /// </summary>
        private readonly List<int> manaIndexList;
        
        public DeckCardWaveProvider(ISpellCardDeck deck, ObscuredInt seed, int spawnSupport = 0)
        {
            cards = new List<ISpellCard>();
            deck.GetCards(cards);
            scheduledCards = new List<ISpellCard>();
            categoryWaveIndicies = new Dictionary<SpellCategoryDefinition, SpawnWaveIndex>();

            manaIndexList = new List<int>();
            orderedSpellCategories = new List<SpellCategoryDefinition>();
            delayedEntries = new List<BucketEntry>();
            spawnSupportCount = spawnSupport;
        }

        public IEnumerable<GridEntrySpawnVO> GetWaveCards(GridWaveVO waveVo)
        {
            RandomGenerator randomizer = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(waveVo.Player);
            IGameGrid grid = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGridModel>().GetGrid(waveVo.Player);

            // A full grid gets an empty wave, and no queue or wave index is touched.
            if (grid.IsFull)
            {
                return new List<GridEntrySpawnVO>();
            }

            // The spell ceiling is one below CardAmount, so at least one slot stays free for a
            // delayed entry or mana; with CardAmount 5, at most 4 spells are picked.
            ObscuredInt cardCount = waveVo.CardAmount - 1;
            List<SpellCategoryDefinition> waveSpells = new List<SpellCategoryDefinition>();

            // While earlier overflow is still queued, no spells are picked and every slot goes to
            // delayed entries or mana.
            if (delayedEntries.Count == 0)
            {
                // Categories come highest level first, so higher categories use up the spell cap
                // before lower ones; only categories at or below the player's level take part.
                foreach (SpellCategoryDefinition category in GetOrderedSpellCategories())
                {
                    if (category.Level <= waveVo.Player.Level)
                    {
                        ObscuredInt spellCap = cardCount - waveSpells.Count;
                        ObscuredInt wave = GetAndMarkNextWaveIndex(randomizer, category, spellCap);

                        if (wave >= 0)
                        {
                            // The index keeps growing past the array length, and the modulo cycles
                            // it through the configured wave sizes.
                            int waveAmount = category.CardWaves[wave % category.CardWaves.Length];

                            while (waveAmount-- > 0)
                            {
                                waveSpells.Add(category);
                            }
                        }
                    }
                }
            }

            // The category picks above happen now, but SpawnWave is an iterator, so placement runs
            // only when the caller enumerates, and again on each enumeration.
            return SpawnWave(waveVo, waveSpells);
        }

        private IEnumerable<GridEntrySpawnVO> SpawnWave(GridWaveVO waveVo, List<SpellCategoryDefinition> waveSpells)
        {
            IGameGrid grid = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGridModel>().GetGrid(waveVo.Player);
            // Read once when enumeration starts, then counted down for each yielded spawn instead
            // of being read from the grid again.
            int gridSpaceLeft = grid.Size - grid.GetEntryCount();

            List<ObscuredInt> spawnIndicies = new List<ObscuredInt>();
            // Slots 0 to CardAmount-1 are drawn in random order; slots below waveSpells.Count are
            // spell slots, and the rest get delayed entries or mana.
            for (int i = 0; i < waveVo.CardAmount; i++)
            {
                spawnIndicies.Add(i);
            }

            while (spawnIndicies.Count > 0)
            {
                RandomGenerator randomizer = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(waveVo.Player);
                ObscuredInt index = randomizer.GetRandom(spawnIndicies);
                spawnIndicies.Remove(index);

                BucketEntry entry = null;
                // A category with no card in the deck yields null, and that slot stays empty.
                if (index < waveSpells.Count)
                {
                    ISpellCard scheduledSpellCard = GetScheduledSpellCard(randomizer, waveSpells[index]);
                    if (scheduledSpellCard != null)
                    {
                        entry = new BucketEntry(scheduledSpellCard);
                    }
                }
                else if (delayedEntries.Count > 0 && gridSpaceLeft > 0)
                {
                    // Delayed entries are only used while space remains; otherwise the slot falls
                    // to mana, which is then dropped below.
                    entry = delayedEntries[0];
                    delayedEntries.RemoveAt(0);
                }
                else
                {
                    entry = CreateManaBucketEntry(waveVo);
                }

                if (entry != null)
                {
                    if (gridSpaceLeft > 0)
                    {
                        yield return SpawnEntry(waveVo, entry);
                        gridSpaceLeft--;
                    }
                    else if (entry.Spell != null)
                    {
                        // A spell that does not fit is kept for a later wave; a mana entry that
                        // does not fit is discarded.
                        delayedEntries.Add(entry);
                    }
                }
            }
        }

        private GridEntrySpawnVO SpawnEntry(GridWaveVO waveVo, BucketEntry entry)
        {
            // Stays -1 unless a column next to a matching entry is found.
            ObscuredInt forceCoordX = -1;

            IGridEntryAttachment attachment = CreateAttachment(entry);

            IGameGrid grid = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGridModel>().GetGrid(waveVo.Player);

            // Placement help runs only when it is enabled and HasMatchCount reports no match of
            // that size on the grid.
            if (spawnSupportCount > 0 && !GameUtilities.Communication.Registries.impl.GlobalContext.GetService<GridService>().HasMatchCount(grid, spawnSupportCount))
            {
                RandomGenerator randomizer = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(waveVo.Player);

                // A local copy, so removing entries that were already tried leaves the grid's list
                // unchanged.
                List<GridEntry> entries = new List<GridEntry>(grid.GetEntries());

                while (entries.Count > 0)
                {
                    // Entries are tried in random order until one has an empty neighbour and
                    // matches the new attachment; only its X is forced, and Y still comes from
                    // GetSpawnCoordinates.
                    GridEntry gridEntry = entries[randomizer.Range(0, entries.Count)];
                    entries.Remove(gridEntry);

                    GridCoordinates emptyNeighborCoordinate = GameUtilities.Communication.Registries.impl.GlobalContext.GetService<GridService>().GetEmptyNeighborCoordinate(grid, gridEntry);

                    if (emptyNeighborCoordinate.IsValid() && GameUtilities.Communication.Registries.impl.GlobalContext.GetService<GridService>().IsSpellMatchSimple(gridEntry.Attachment, attachment))
                    {
                        forceCoordX = emptyNeighborCoordinate.X;
                        break;
                    }
                }
            }

            GridCoordinates coordinates = GameUtilities.Communication.Registries.impl.GlobalContext.GetService<GridSpawnService>().GetSpawnCoordinates(grid, ESpawnSources.Wave, forceCoordX);

            return new GridEntrySpawnVO(ESpawnSources.Wave, waveVo.WaveIndex, waveVo.Player, waveVo.Player, attachment) {CoordinateX = coordinates.X, CoordinateY = coordinates.Y};
        }

        /// <summary>
        /// Returns the category's next wave index and records it, or -1 if none fits maxSpellCount
        /// within the iteration limit. It scans up from 0, passing used indices, indices whose wave
        /// size exceeds the cap, and a random number of unused indices.
        /// </summary>
        private ObscuredInt GetAndMarkNextWaveIndex(RandomGenerator randomizer, SpellCategoryDefinition category, ObscuredInt maxSpellCount)
        {
            SpawnWaveIndex wave;
            if (categoryWaveIndicies.ContainsKey(category))
            {
                wave = categoryWaveIndicies[category];
            }
            else
            {
                wave = new SpawnWaveIndex();
                categoryWaveIndicies.Add(category, wave);
            }

            ObscuredInt index = 0;
            // The range of random skips widens as more indices are used, up to
            // CardWavePickRandomness.
            ObscuredInt maxRandom = Mathf.Min(1 + wave.indicies.Count, category.CardWavePickRandomness);
            // Allows the scan to pass every used index, the random skips and any oversized wave
            // sizes in each cycle of the configured sizes before giving up.
            ObscuredInt iterationLimit = (maxRandom + wave.indicies.Count) * category.CardWaves.Length;
            ObscuredInt random = randomizer.Range(0, maxRandom);

            // Example: CardWaves [2, 3], used {0}, cap 4, CardWavePickRandomness at least 2 and a
            // random of 1. Index 0 is used, index 1 is free and spends the skip, and index 2 (size
            // 2) is free and fits, so 2 is marked and returned.
            while (index < iterationLimit && (wave.indicies.Contains(index) || category.CardWaves[index % category.CardWaves.Length] > maxSpellCount || (random > 0)))
            {
                // Skips are spent only on unused indices, including ones whose size is over the
                // cap.
                if (random > 0 && !wave.indicies.Contains(index))
                {
                    random--;
                }

                index++;
            }

            if (index < iterationLimit)
            {
                wave.indicies.Add(index);
                return index;
            }

            // On -1, GetWaveCards adds nothing for this category.
            return -1;
        }

        /// <summary>
        /// Returns the first category, in descending level order, whose level equals the player's
        /// level exactly, or null.
        /// </summary>
        private SpellCategoryDefinition GetCurrentSpellCategory(GridWaveVO waveVo)
        {
            foreach (SpellCategoryDefinition category in GetOrderedSpellCategories())
            {
                if (category.Level == waveVo.Player.Level)
                {
                    return category;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies the database categories once and sorts them by level, highest first. If there are
        /// no categories, the copy is retried on each call. List.Sort is not stable, so categories
        /// of equal level have no fixed order.
        /// </summary>
        private List<SpellCategoryDefinition> GetOrderedSpellCategories()
        {
            if (orderedSpellCategories.Count == 0)
            {
                orderedSpellCategories.AddRange(GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<Common.Services.GameDatabaseModel>().Database.SpellDatabase.SpellCategories);
                orderedSpellCategories.Sort(delegate(SpellCategoryDefinition a, SpellCategoryDefinition b) { return b.Level - a.Level; });
            }
            return orderedSpellCategories;
        }

        /// <summary>
        /// The content of one wave slot: a spell card or a mana drop, with the other field null.
        /// </summary>
        private class BucketEntry
        {
            public readonly ISpellCard Spell;
            public readonly ManaDefinition Mana;

            public BucketEntry(ISpellCard spell)
            {
                Spell = spell;
                Mana = null;
            }

            public BucketEntry(ManaDefinition mana)
            {
                Mana = mana;
                Spell = null;
            }
        }

        private class SpawnWaveIndex
        {
            public List<int> indicies = new List<int>();
        }

        /// <summary>
        /// Mana is used whenever Spell is null.
        /// </summary>
        private IGridEntryAttachment CreateAttachment(BucketEntry bucketEntry)
        {
            IGridEntryAttachment attachment;
            if (bucketEntry.Spell != null)
            {
                attachment = new SpellEntryAttachment(bucketEntry.Spell);
            }
            else
            {
                attachment = new ManaEntryAttachment(bucketEntry.Mana);
            }

            return attachment;
        }

        /// <summary>
        /// Hands out a category's deck cards one at a time by taking the last matching card from
        /// scheduledCards. When none is queued, it inserts every deck card of that category at
        /// random positions and tries once more. Each card is thus handed out once per refill, and
        /// a category missing from the deck returns null.
        /// </summary>
        private ISpellCard GetScheduledSpellCard(RandomGenerator randomizer, SpellCategoryDefinition category, bool isRetry = false)
        {
            int index = scheduledCards.Count;
            while (index-- > 0)
            {
                ISpellCard card = scheduledCards[index];
                if (card.SpellDefinition.Category.Id == category.Id)
                {
                    scheduledCards.RemoveAt(index);
                    return card;
                }
            }

            if (!isRetry)
            {
                foreach (ISpellCard card in cards)
                {
                    if (card.SpellDefinition.Category.Id == category.Id)
                    {
                        if (scheduledCards.Count == 0)
                        {
                            scheduledCards.Add(card);
                        }
                        else
                        {
                            ObscuredInt insertPos = randomizer.Range(0, scheduledCards.Count + 1);
                            scheduledCards.Insert(insertPos, card);
                        }
                    }
                }

                return GetScheduledSpellCard(randomizer, category, true);
            }

            return null;
        }

        /// <summary>
        /// Draws from the drop cycle without replacement, so every cycle slot is used once before
        /// the index list is refilled. A null slot is a wildcard resolved by GetManaWildCard, and
        /// an empty cycle logs an error and returns null.
        /// </summary>
        private BucketEntry CreateManaBucketEntry(GridWaveVO wave)
        {
            ManaDefinition[] manaCycle = wave.Player.TheCharacterDefinition.SpellTree.ManaDropCycle;

            if (manaCycle.Length > 0)
            {
                if (manaIndexList.Count == 0)
                {
                    int index = manaCycle.Length;
                    while (index-- > 0)
                    {
                        manaIndexList.Add(index);
                    }
                }

                ObscuredInt manaIndex = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(wave.Player).GetRandom(manaIndexList);
                manaIndexList.Remove(manaIndex);

                ManaDefinition mana = manaCycle[manaIndex];
                
                if (mana == null)
                {
                    mana = GetManaWildCard(wave);
                }

                if (mana != null)
                {
                    return new BucketEntry(mana);
                }
            }
            else
            {
                Debug.LogError("No mana drops are defined for spell tree: " + wave.Player.TheCharacterDefinition.SpellTree.name);
            }

            return null;
        }

        /// <summary>
        /// Finds the mana type that has been dropped the least in the grid. If that least amount is shared by several options,
        /// a random one is picked among all mana types of the drop cycle
        /// </summary>
        private ManaDefinition GetManaWildCard(GridWaveVO wave)
        {
            List<GridEntry> entries = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGridModel>().GetGrid(wave.Player).GetEntries();
            Dictionary<ObscuredInt, ObscuredInt> map = new Dictionary<ObscuredInt, ObscuredInt>();

            // Counts entries per mana Id over the whole grid, counting spells by their ManaType as
            // well as mana drops.
            foreach (GridEntry entry in entries)
            {
                ManaDefinition mana = null;
                SpellEntryAttachment spellType = entry.Attachment as SpellEntryAttachment;
                if (spellType != null)
                {
                    mana = spellType.ManaType;
                }

                ManaEntryAttachment manaEntry = entry.Attachment as ManaEntryAttachment;
                if (manaEntry != null)
                {
                    mana = manaEntry.ManaType;
                }

                if (mana != null)
                {
                    if (!map.ContainsKey(mana.Id))
                    {
                        map.Add(mana.Id, 0);
                    }

                    map[mana.Id]++;
                }
            }

            List<ManaDefinition> options = new List<ManaDefinition>();

            // Types with no grid entry count as zero. A tie on the current minimum clears minDef,
            // but a later lower count sets it again. For example, Fire 2, Water 0, Earth 0 tie at
            // zero and fall to a random pick, while Fire 2, Water 1 returns Water. A type listed
            // twice in the cycle ties with itself.
            ObscuredInt min = 1000;
            ManaDefinition minDef = null;
            foreach (ManaDefinition manaDefinition in wave.Player.TheCharacterDefinition.SpellTree.ManaDropCycle)
            {
                if (manaDefinition != null)
                {
                    options.Add(manaDefinition);

                    ObscuredInt amount = 0;
                    map.TryGetValue(manaDefinition.Id, out amount);

                    if (amount < min)
                    {
                        min = amount;
                        minDef = manaDefinition;
                    }
                    else if (amount == min)
                    {
                        minDef = null;
                    }
                }
            }

            if (minDef != null)
            {
                return minDef;
            }

            // Options hold every non-null cycle entry, duplicates included.
            return GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(wave.Player).GetRandom(options);
        }

    }
}
