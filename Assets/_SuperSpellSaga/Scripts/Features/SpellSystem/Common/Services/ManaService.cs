/*
 * Caches one ManaMatchDefinition per ManaDefinition and uses those cached definitions to warm
 * prefab pools for each mana's entry candidate visuals. The cache is filled lazily:
 * GetMatchDefinition asks the mana to load its match definition on the first request and stores
 * it. PreloadMana goes through GetMatchDefinition, so preloading also fills the cache for later
 * lookups.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using GameUtilities.Communication.Services.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services
{
    public class ManaService : IService
    {
        #region Fields

        /// <summary>
        /// Filled on demand and never cleared, so a match definition loaded once is reused for the
        /// service's lifetime.
        /// </summary>
        private readonly Dictionary<ManaDefinition, ManaMatchDefinition> matchDefinitions;

        #endregion

        #region Constructor

        public ManaService()
        {
            matchDefinitions = new Dictionary<ManaDefinition, ManaMatchDefinition>();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the match definition belonging to the given mana
        /// </summary>
        public ManaMatchDefinition GetMatchDefinition(ManaDefinition mana)
        {
            // A null mana makes the dictionary lookup throw ArgumentNullException before
            // LoadMatchDefinition is reached.
            if (!matchDefinitions.TryGetValue(mana, out var definition))
            {
                definition = mana.LoadMatchDefinition();
                matchDefinitions.Add(mana, definition);
            }

            return definition;
        }

        /// <summary>
        /// Preload the visual prefabs, based on the given mana
        /// </summary>
        public void PreloadMana(IEnumerable<ManaDefinition> mana)
        {
            foreach (var manaDefinition in mana)
            {
                // The pool is set up with fixed sizes. A mana listed twice reuses its cached
                // definition but still calls InitializePool a second time.
                PrefabPool.InitializePool(GetMatchDefinition(manaDefinition).EntryCandidateVisuals.gameObject, 15, 15);
            }
        }

        #endregion
    }
}
