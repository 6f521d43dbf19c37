/*
 * Action that appends a grid entry to a player's spell chain when the match input service allows
 * it. Visualize applies this to the preview chain for this ActionChainId, notifies the entry and
 * dispatches update signals. A rejected entry gets an invalid interaction notice. Execute appends
 * to CurrentSpellChain under the same check, without notifications or signals. The nested
 * Serializer shares the five-int layout of the deselect action.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using GameUtilities.Communication.Registries.impl;
using System.IO;
using UnityUtilities.Persistence.Serializers.api;
using CodeStage.AntiCheat.ObscuredTypes;


namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.impl
{
    public class SelectEntryAction : AEntrySelectionAction
    {
        #region Constructors
        public SelectEntryAction( SuperSpellPlayer player, ObscuredInt executionTurn, ObscuredInt entryId )
            : base( player, executionTurn, entryId )
        {
        }
        #endregion

        #region API
        public override EActionTypes ActionType { get { return EActionTypes.Select; } }
        #endregion

        #region Logic
        public override string ToString()
        {
            return string.Format( "[AC {0}][SelectEntryAction] Player '{1}' Entry '{2}'",
                ActionChainId, Owner.PlayerProfile.PlayerName, EntryId );
        }

        /// <summary>
        /// Returns true only when the entry was appended. On rejection, the preview chain is left
        /// unchanged and false is returned.
        /// </summary>
        protected override ObscuredBool Visualize( IGridEntry entry )
        {
            var service = GlobalContext.GetService< MatchInputService >();

            var playerInputModel = GlobalContext.GetModel< IMatchPlayerInputModel >();
            var playerInputState = playerInputModel.GetPlayerInputState( Owner );

            var previewSpellChain = playerInputState.GetPreviewSpellChain( ActionChainId );
            var canBeAdded        = service.CanEntryBeAddedToSpellChain( previewSpellChain, entry );

            if( canBeAdded )
            {
                // The entry is appended before it is notified and before the signal, so listeners
                // see the chain that already includes it.
                previewSpellChain.Entries.Add( entry );
                entry.Attachment.InteractionEventDispatcher.OnAddedToSpellChain( previewSpellChain );

                GlobalContext.GetSignal< SpellChainUpdatedSignal >().Dispatch( previewSpellChain, EActionTypes.Select );
                
                // Candidates are refreshed only when the chain length reads 1 after the append,
                // such as when the first entry goes into an empty chain. Later additions skip the
                // refresh.
                if( (int)previewSpellChain.ChainLength == 1 )
                {
                    GlobalContext.GetSignal< UpdateGridCandidatesSignal >().Dispatch();
                }

                return true;
            }
            
            entry.Attachment.InteractionEventDispatcher.OnInvalidInteraction();

            return false;
        }

        /// <summary>
        /// Uses the same CanEntryBeAddedToSpellChain check as Visualize, but on CurrentSpellChain,
        /// so the executed result follows the same acceptance rule.
        /// </summary>
        protected override ObscuredBool Execute( IGridEntry entry )
        {
            var service = GlobalContext.GetService< MatchInputService >();

            var playerInputModel = GlobalContext.GetModel< IMatchPlayerInputModel >();
            var playerInputState = playerInputModel.GetPlayerInputState( Owner );

            var spellChain = playerInputState.CurrentSpellChain;

            if( service.CanEntryBeAddedToSpellChain( spellChain, entry ) )
            {
                spellChain.Entries.Add( entry );
                return true;
            }
            
            return false;
        }
        #endregion

        public class Serializer : ISerializer< SelectEntryAction >
        {
            #region Logic
            /// <summary>
            /// Write order is owner id, chain id, creation tick, execution turn, entry id.
            /// Deserialize must read them back in this exact sequence.
            /// </summary>
            public void Serialize( BinaryWriter writer, SelectEntryAction value )
            {
                writer.Write( value.Owner.MatchPlayerId );
                writer.Write( (int)value.ActionChainId );
                writer.Write( (int)value.CreationTick );
                writer.Write( (int)value.ExecutionTurn );
                writer.Write( (int)value.EntryId );
            }

            public SelectEntryAction Deserialize( BinaryReader reader )
            {
                var playerId  = reader.ReadInt32();
                var owner     = GlobalContext.GetModel< IPlayerModel >().GetPlayer( playerId );
                var chainId   = (ObscuredInt)reader.ReadInt32();
                var createdAt = (ObscuredInt)reader.ReadInt32();
                var executed  = (ObscuredInt)reader.ReadInt32();
                var entryId = (ObscuredInt)reader.ReadInt32();

                // The constructor computes a new chain id and tick. The initializer then restores
                // the values that were serialized.
                return new SelectEntryAction( owner, executed, entryId )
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
