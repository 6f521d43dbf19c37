/*
 * Base class for spell-chain input actions. At construction it stamps the owner, the owner's
 * current action chain id from the match action model, and the current match tick. Subclasses
 * supply Execute, which works on the player's CurrentSpellChain, and VisualizeAction, which works
 * on the preview chain keyed by ActionChainId. Visualize lets preview rendering run at most once
 * per instance. Cancel swaps in a fresh current chain and notifies the preview entries.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using GameUtilities.Communication.Registries.impl;
using CodeStage.AntiCheat.ObscuredTypes;


namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.impl
{
    public abstract class ASpellChainAction : IAction
    {
        #region Constructors
        protected ASpellChainAction( SuperSpellPlayer owner, ObscuredInt executionTurn )
        {
            // The id is read from the model at construction. Deserializers overwrite it through
            // the public setter so a replayed action keeps its recorded chain.
            ActionChainId = GlobalContext.GetModel< IMatchActionModel >().GetCurrentActionChainId( owner );

            Owner = owner;
            ExecutionTurn = executionTurn;
            CreationTick = GlobalContext.GetModel< Features.MatchSystem.Models.api.IMatchStateModel >().CurrentTick;
        }
        #endregion

        #region Logic
        /// <summary>
        /// Replaces the current chain before walking the preview chain. The preview entries only
        /// get removed and invalid notifications; they stay in the preview chain's list.
        /// </summary>
        public void Cancel()
        {
            // reset the players preview spell chain
            GlobalContext
                .GetModel< IMatchPlayerInputModel >()
                .GetPlayerInputState( Owner ).CurrentSpellChain
                = new SpellChain( Owner );

            // reset preview entries
            foreach( var entry in GlobalContext
                .GetModel< IMatchPlayerInputModel >()
                .GetPlayerInputState( Owner )
                .GetPreviewSpellChain( ActionChainId ).Entries )
            {
                entry.Attachment.InteractionEventDispatcher.OnRemovedFromSpellChain();
                entry.Attachment.InteractionEventDispatcher.OnInvalidInteraction();
            }
        }

        public ObscuredBool Visualize()
        {
            // The flag is set before VisualizeAction runs. A repeated call, including one made
            // from inside VisualizeAction, returns false without rendering again.
            if( HasBeenVisualized ) return false;
            HasBeenVisualized = true;
            return VisualizeAction();
        }
        #endregion

        #region API
        public abstract ObscuredBool FinishesActionChain { get; }

        public abstract EActionTypes ActionType { get; }
        #endregion

        #region Abstract Methods
        protected abstract ObscuredBool VisualizeAction();
        #endregion

        #region Abstract Methods
        public abstract ObscuredBool Execute();
        #endregion

        #region Properties
        /// <summary>
        /// Settable so that deserialization can restore the recorded chain id over the one computed
        /// in the constructor. CreationTick follows the same pattern.
        /// </summary>
        public ObscuredInt ActionChainId { get; set; }

        public SuperSpellPlayer Owner { get; private set; }

        public ObscuredInt CreationTick { get; set; }

        public ObscuredInt ExecutionTurn { get; private set; }

        public bool HasBeenVisualized { get; private set; }
        #endregion
    }
}
