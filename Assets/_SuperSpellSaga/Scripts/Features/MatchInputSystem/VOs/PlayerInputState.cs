using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs
{
    /// <summary>
    /// Input state of one player: the chain the player's executed actions have built so far, and
    /// one preview chain per action chain id, which the actions fill as they are visualized.
    /// </summary>
    public class PlayerInputState : IPlayerInputState
    {
        /// <summary>
        /// Preview chains by action chain id; a chain's preview is dropped once the action that
        /// finishes the chain has run.
        /// </summary>
        public readonly Dictionary<int, SpellChain> PreviewSpellChains;

        public SuperSpellPlayer Owner { get; private set; }

        public SpellChain CurrentSpellChain { get; set; }

        /// <summary>
        /// True while the chain being built holds entries.
        /// </summary>
        public ObscuredBool IsBuildingSpell
        {
            get { return CurrentSpellChain.ChainLength > 0; }
        }

        public PlayerInputState(SuperSpellPlayer owner)
        {
            Owner = owner;
            CurrentSpellChain = new SpellChain(owner);
            PreviewSpellChains = new Dictionary<int, SpellChain>();
        }

        /// <summary>
        /// The preview chain of the action chain; an empty one is made on first request.
        /// </summary>
        public SpellChain GetPreviewSpellChain(int actionChainId)
        {
            SpellChain chain;
            if (!PreviewSpellChains.TryGetValue(actionChainId, out chain))
            {
                chain = new SpellChain(Owner);
                PreviewSpellChains.Add(actionChainId, chain);
            }

            return chain;
        }

        /// <summary>
        /// An entry is consumed when the preview of an earlier action chain, whose finishing action
        /// has not run yet, holds it.
        /// </summary>
        public bool HasEntryBeenConsumed(IGridEntry entry)
        {
            int currentChainId = GlobalContext.GetModel<IMatchActionModel>().GetCurrentActionChainId(Owner);
            foreach (KeyValuePair<int, SpellChain> pair in PreviewSpellChains)
            {
                if (pair.Key != currentChainId && pair.Value.ContainsEntry(entry))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
