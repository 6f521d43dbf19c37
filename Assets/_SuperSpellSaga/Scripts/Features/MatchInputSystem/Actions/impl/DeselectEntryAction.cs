/*
 * Action that removes a grid entry, and possibly the entries after it, from a player's spell
 * chain. Visualize applies the removal to the preview chain for this ActionChainId, notifies the
 * removed entries and dispatches update signals. Execute applies the same trimming rule to
 * CurrentSpellChain without notifications. The nested Serializer writes five ints, and its
 * Deserialize reads them back in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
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
using UnityUtilities.Persistence.Serializers.api;
using CodeStage.AntiCheat.ObscuredTypes;


namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.impl
{
    public class DeselectEntryAction : AEntrySelectionAction
    {
        #region Constructors
        public DeselectEntryAction( SuperSpellPlayer player, ObscuredInt executionTurn, ObscuredInt entryId )
            : base( player, executionTurn, entryId )
        {
        }
        #endregion

        #region API
        public override EActionTypes ActionType { get { return EActionTypes.Deselect; } }
        #endregion

        #region Logic
        public override string ToString()
        {
            return string.Format( "[AC {0}][DeselectEntryAction] Player '{1}' Entry '{2}'",
                ActionChainId, Owner.PlayerProfile.PlayerName, EntryId );
        }

        /// <summary>
        /// Returns false when the entry is not in the preview chain or when the trimming rule
        /// removes nothing. The updated signal is sent only if at least one entry was removed.
        /// </summary>
        protected override ObscuredBool Visualize( IGridEntry entry )
        {
            var previewSpellChain = GlobalContext
                .GetModel< IMatchPlayerInputModel >()
                .GetPlayerInputState( Owner )
                .GetPreviewSpellChain( ActionChainId );

            if( !previewSpellChain.ContainsEntry( entry ) )
            {
                return false;
            }

            // The selected entry itself is never removed; only entries after it are.
            var removedEntries = RemoveGridEntriesFromChain( previewSpellChain, entry );

            foreach( var removedEntry in removedEntries )
            {
                removedEntry.Attachment.InteractionEventDispatcher.OnRemovedFromSpellChain();
            }
            
            if( removedEntries.Count > 0 )
            {
                GlobalContext.GetSignal<SpellChainUpdatedSignal>().Dispatch( previewSpellChain, EActionTypes.Deselect );
            }
            
            // When the preview chain reports length zero, grid candidates are refreshed so the
            // player can start a new chain.
            if( (int)previewSpellChain.ChainLength == 0 )
            {
                GlobalContext.GetSignal<UpdateGridCandidatesSignal>().Dispatch();
            }

            return removedEntries.Count > 0;
        }

        /// <summary>
        /// Returns true whenever the entry is in CurrentSpellChain, even if the trimming rule
        /// removed nothing. No signals or entry notifications are sent here.
        /// </summary>
        protected override ObscuredBool Execute( IGridEntry entry )
        {
            var chain = GlobalContext
                .GetModel< IMatchPlayerInputModel >()
                .GetPlayerInputState( Owner ).CurrentSpellChain;

            if( chain.ContainsEntry( entry ) )
            {
                RemoveGridEntriesFromChain( chain, entry );
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Trims the chain after the selected entry, but only when that entry is first or second to
        /// last. For example, with [A,B,C,D], deselecting A removes D, C and B, leaving [A].
        /// Deselecting C removes D, leaving [A,B,C]. Deselecting B or D removes nothing.
        /// </summary>
        private List<IGridEntry> RemoveGridEntriesFromChain( SpellChain chain, IGridEntry selectedEntry )
        {
            var removedEntries = new List< IGridEntry >();

            var index = chain.Entries.IndexOf( selectedEntry );

            // For a two-entry chain, index 0 and Count-2 coincide, so deselecting the first entry
            // removes the second.
            if( index == 0 || index == chain.Entries.Count - 2 )
            {
                // Removal runs from the end toward the index so that RemoveAt never shifts entries
                // not yet visited. The returned list is therefore in reverse chain order.
                for( var i = chain.Entries.Count - 1; i > index; --i )
                {
                    removedEntries.Add( chain.Entries[ i ] );
                    chain.Entries.RemoveAt( i );
                }
            }

            return removedEntries;
        }
        #endregion

        public class Serializer : ISerializer< DeselectEntryAction >
        {
            #region Logic
            /// <summary>
            /// Write order is owner id, chain id, creation tick, execution turn, entry id.
            /// Deserialize must read the same five ints in the same sequence.
            /// </summary>
            public void Serialize( BinaryWriter writer, DeselectEntryAction value )
            {
                writer.Write( value.Owner.MatchPlayerId );
                writer.Write( (int)value.ActionChainId );
                writer.Write( (int)value.CreationTick );
                writer.Write( (int)value.ExecutionTurn );
                writer.Write( (int)value.EntryId );
            }

            public DeselectEntryAction Deserialize( BinaryReader reader )
            {
                var playerId  = reader.ReadInt32();
                var owner     = GlobalContext.GetModel< IPlayerModel >().GetPlayer( playerId );
                var chainId   = (ObscuredInt)reader.ReadInt32();
                var createdAt = (ObscuredInt)reader.ReadInt32();
                var executed  = (ObscuredInt)reader.ReadInt32();
                var entryId = (ObscuredInt)reader.ReadInt32();

                // The constructor computes a fresh chain id and the current tick. The initializer
                // then replaces both with the values read from the stream.
                return new DeselectEntryAction( owner, executed, entryId )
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
