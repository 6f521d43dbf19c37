/*
 * Runs as a coroutine loading step that prepares assets for every player's deck. For each card it
 * reuses the spell's sequence from SpellEffectService, or loads it from Resources and registers
 * it, then adds that sequence's prefab preload amounts to a running total. After every deck has
 * been walked, it initializes one pool per collected prefab and finally preloads the distinct mana
 * types it has seen. Work is spread across frames by yielding after every fifteenth item.
 */
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.ApplicationContexts.SuperSpellSaga.Context.impl;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading.LoadingSteps;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;

public class SpellsLoadingStep : ILoadingStep
{
    private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SpellsLoadingStep));

    /// <summary>
    /// Total preload count for each prefab across all cards; it is never cleared, so running
    /// Execute twice on one instance adds to the earlier totals.
    /// </summary>
    private readonly Dictionary<GameObject, int> prefabsToLoad;

    public SpellsLoadingStep()
    {
        prefabsToLoad = new Dictionary<GameObject, int>();
    }

    public IEnumerator Execute()
    {
        IEnumerable<SuperSpellPlayer> players = GlobalContext.GetModel<IPlayerModel>().GetPlayers();
        SpellEffectService  spellEffectService = GlobalContext.GetService<SpellEffectService>();
        int loadedSpells = 0;
        HashSet<ManaDefinition> manaTypes = new HashSet<ManaDefinition>();
        
        foreach (SuperSpellPlayer player in players)
        {
            foreach (ISpellCard spellCard in player.CardDeck)
            {
                manaTypes.Add(spellCard.SpellDefinition.ManaType);
                if (!spellEffectService.TryGetSequence(spellCard.SpellDefinition, out SpellSequenceDefinition spellSequenceDefinition))
                {
                    spellSequenceDefinition = Resources.Load<SpellSequenceDefinition>(spellCard.SpellDefinition.SequenceAssetPath);
                    spellEffectService.RegisterSequence(spellCard.SpellDefinition, spellSequenceDefinition);
                }

                // Called once per card, not once per distinct spell, so two cards sharing a
                // sequence that preloads 3 of a prefab contribute 6.
                AddPreloads(spellSequenceDefinition);

                // Yields a frame after every 15th card; with 40 cards it yields after the 15th and
                // the 30th.
                if (++loadedSpells % 15 == 0)
                {
                    yield return null;
                }
            }
        }
        
        int count = 0;
        // it's important that this happens after we loaded all their spells!
        foreach(KeyValuePair<GameObject, int> pool in prefabsToLoad)
        {
            PrefabPool.InitializePool(pool.Key, pool.Value, pool.Value);

            if (++count % 15 == 0)
            {
                yield return null;
            }
        }
        
        GlobalContext.GetService<ManaService>().PreloadMana(manaTypes);
    }

    private void AddPreloads(SpellSequenceDefinition sequence)
    {
        foreach (var preload in sequence.Preloads)
        {
            AddPrefab(prefabsToLoad, preload.Prefab, preload.PreloadAmount);
        }
    }

    private void AddPrefab(Dictionary<GameObject, int> list, GameObject prefab, int amount)
    {
        // Null prefabs are logged and skipped rather than counted.
        if (prefab == null)
        {
            LOGGER.LogInfo("Prefab is null, not adding it! Jordan what is going on here?");
            return;
        }
        
        int existingAmount = 0;
        // When the prefab is absent, existingAmount stays 0, so the first add stores the amount
        // itself.
        list.TryGetValue(prefab, out existingAmount);

        list[prefab] = existingAmount + amount;
    }
}
