/*
 * Action that ends a spell chain by locking in the player's selection. VisualizeAction checks the
 * preview chain for this ActionChainId: it casts a valid chain or notifies and clears an invalid
 * one, then resets candidate highlighting on the owner's grid. Execute takes the current chain,
 * replaces it with an empty one, and signals either a lock-in or a failure; a failure is also
 * logged. The nested Serializer stores four ints and has no entry id.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using GameUtilities.Communication.Registries.impl;
using System.IO;
using UnityUtilities.Persistence.Serializers.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;


namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.impl
{
    public class LockInSelectionAction : ASpellChainAction
    {
        #region Constructors
        public LockInSelectionAction( SuperSpellPlayer player, ObscuredInt executionTurn )
            : base( player, executionTurn )
        {
        }
        #endregion

        #region API
        /// <summary>
        /// Always true, marking this action as the last one in its action chain.
        /// </summary>
        public override ObscuredBool FinishesActionChain { get { return true; } }

        public override EActionTypes ActionType { get { return EActionTypes.LockIn; } }
        #endregion

        #region Logic
        public override string ToString()
        {
            return string.Format( "[AC {0}][LockInSelectionAction] Player '{1}'",
                ActionChainId, Owner.PlayerProfile.PlayerName );
        }

        /// <summary>
        /// Always returns true, whether the preview chain was valid or not. The updated signal is
        /// dispatched in both cases, after candidates are cleared.
        /// </summary>
        protected sealed override ObscuredBool VisualizeAction()
        {
            // check for validity
            var service = GlobalContext.GetService< MatchInputService >();
            
            var playerInputModel = GlobalContext.GetModel< IMatchPlayerInputModel >();
            var playerInputState = playerInputModel.GetPlayerInputState( Owner );
            
            var previewSpellChain = playerInputState.GetPreviewSpellChain( ActionChainId );
            
            // if spell chain is valid
            if( service.IsSpellChainValid( previewSpellChain, true ) )
            {
                foreach( var entry in previewSpellChain.Entries )
                {
                    // Each entry receives the chain and ExecutionTurn, so it knows which turn the
                    // cast is scheduled for.
                    entry.Attachment.InteractionEventDispatcher.OnCast( previewSpellChain, ExecutionTurn );
                }
            }
            else
            {
                foreach( var entry in previewSpellChain.Entries )
                {
                    entry.Attachment.InteractionEventDispatcher.OnRemovedFromSpellChain();
                    entry.Attachment.InteractionEventDispatcher.OnInvalidInteraction();
                }
                // Cleared only after the loop has notified every entry, so the iteration still
                // sees the full list. The LockIn update signal then carries an empty chain.
                previewSpellChain.Entries.Clear();
            }

            ClearCandidates();

            GlobalContext.GetSignal< SpellChainUpdatedSignal >().Dispatch( previewSpellChain, EActionTypes.LockIn );
            return true;
        }

        /// <summary>
        /// Sets every entry on the owner's grid back to the None candidate state, regardless of
        /// whether it was part of the chain.
        /// </summary>
        private void ClearCandidates()
        {
            var gridModel = GlobalContext.GetModel< IGridModel >();
            var grid = gridModel.GetGrid( Owner );

            foreach( GridEntry entry in grid.GetEntries() )
            {
                ( (IGridEntry)entry ).Attachment.InteractionEventDispatcher.SetCandidateState( ECandidateStates.None );
            }
        }

        /// <summary>
        /// Always returns true. Validity decides only which signal fires, not the return value.
        /// </summary>
        public override ObscuredBool Execute()
        {
            // check for spell chain validity
            var service = GlobalContext.GetService< MatchInputService >();
            
            var playerInputModel = GlobalContext.GetModel< IMatchPlayerInputModel >();
            var playerInputState = playerInputModel.GetPlayerInputState( Owner );

            var spellChain = playerInputState.CurrentSpellChain;
            // The current chain is replaced before validation, so the player starts a new empty
            // chain whether the lock-in succeeds or fails.
            playerInputState.CurrentSpellChain = new SpellChain( Owner );
            
            if( service.IsSpellChainValid( spellChain, true ) )
            {
                GlobalContext.GetSignal< SpellChainLockedInSignal >().Dispatch( spellChain );
            }
            else
            {
                // recreate lost spell chain
                var previewSpellChain = playerInputState.GetPreviewSpellChain( ActionChainId );
                GlobalContext.GetSignal< SpellChainLockInFailedSignal >().Dispatch( previewSpellChain );

                // The failure is logged under the action chain id and the owner.
                GlobalContext.GetService< MatchLogger >().Log(
                    new SpellChainLockInFailedEvent( ActionChainId ),
                    Owner );

                foreach( var entry in previewSpellChain.Entries )
                {
                    entry.Attachment.InteractionEventDispatcher.OnRemovedFromSpellChain();
                    entry.Attachment.InteractionEventDispatcher.OnInvalidInteraction();
                }
            }

            return true;
        }
        #endregion

        public class Serializer : ISerializer< LockInSelectionAction >
        {
            #region Logic
            /// <summary>
            /// Write order is owner id, chain id, creation tick, execution turn. There is no entry
            /// id, and Deserialize reads these four ints in the same order.
            /// </summary>
            public void Serialize( BinaryWriter writer, LockInSelectionAction value )
            {
                writer.Write( value.Owner.MatchPlayerId );
                writer.Write( (int)value.ActionChainId );
                writer.Write( (int)value.CreationTick );
                writer.Write( (int)value.ExecutionTurn );
            }

            public LockInSelectionAction Deserialize( BinaryReader reader )
            {
                var playerId  = reader.ReadInt32();
                var owner     = GlobalContext.GetModel< IPlayerModel >().GetPlayer( playerId );
                
                var chainId   = (ObscuredInt)reader.ReadInt32();
                var createdAt = (ObscuredInt)reader.ReadInt32();
                var executed  = (ObscuredInt)reader.ReadInt32();

                // The initializer overrides the chain id and tick that the base constructor took
                // from the live models with the stored values.
                return new LockInSelectionAction( owner, executed )
                {
                    ActionChainId = chainId,
                    CreationTick = createdAt
                };
            }
            #endregion

            #region Members
            private readonly ISerializer< PlayerId > playerIdSerializer = new PlayerId.Serializer();
            #endregion
        }
    }
}
