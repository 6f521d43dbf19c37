/*
 * Represents a piece on the game grid with an Id, coordinates, creation and movement ticks, and
 * one attachment, and announces its lifecycle through its event signal. Spawn puts the entry on
 * the grid, takes its coordinates from the event, attaches the attachment, and then dispatches.
 * UpdateCoordinate moves the entry and records the move tick. Destroy takes the entry off the
 * grid, dispatches, and then detaches. Equality and the hash code depend on the Id alone.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Communication.Signals.api;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl
{
    public class GridEntry : IGridEntry, IDisposable
    {
        public ObscuredInt Id { get; private set; }
        public ESpawnSources Source { get; set; }
        public Tutorial.GridCoordinates Coordinates { get; private set; }
        public IGameGrid Grid { get; private set; }
        public ObscuredBool IsOnGrid { get; private set; }
        public ObscuredInt CreationTick { get; private set; }
        public ObscuredInt MovementTick { get; private set; }
        public IGridEntryAttachment Attachment { get; private set; }

        public ISignal<IGridEntryEventVO> EventSignal { get { return eventSignal; } }
        private readonly Signal<IGridEntryEventVO> eventSignal = new Signal<IGridEntryEventVO>();

        public GridEntry(ObscuredInt id, IGameGrid grid, IGridEntryAttachment attachment)
        {
            Id = id;
            Grid = grid;
            IsOnGrid = false;
            Attachment = attachment;
        }

        public void SetCreationTick(ObscuredInt tick)
        {
            // Both ticks start at the creation tick, so MovementTick equals the creation tick
            // until the first move.
            CreationTick = MovementTick = tick;
        }

        public void Spawn(GridEntrySpawnEventVO eventVo)
        {
            IsOnGrid = true;
            Coordinates = eventVo.Coordinates;
            // The attachment is linked before dispatch, so listeners reacting to the spawn already
            // see it attached to this entry.
            Attachment.AttachTo(this);
            eventSignal.Dispatch(eventVo);
        }

        public void UpdateCoordinate(GridEntryMoveEventVO eventVo)
        {
            Coordinates = eventVo.NewCoordinate;
            MovementTick = eventVo.Tick;
            eventSignal.Dispatch(eventVo);
        }

        public void Destroy(GridEntryDestroyEventVO eventVo)
        {
            IsOnGrid = false;
            eventSignal.Dispatch(eventVo);
            // Detaching after the dispatch lets listeners still reach the attachment's owner.
            // After DetachFrom, the attachment's GridEntry is null and its dispatcher has been
            // cleared.
            Attachment.DetachFrom(this);
        }

        /// <summary>
        /// Dispose clears the signal's listeners and the on-grid flag without touching the
        /// attachment; Destroy is where detaching happens.
        /// </summary>
        public void Dispose()
        {
            IsOnGrid = false;
            eventSignal.ClearListeners();
        }

        public override bool Equals(object obj)
        {
            IGridEntry other = obj as IGridEntry;
            // Only the Id is compared, so any IGridEntry with the same Id counts as equal. This is
            // what makes the list Contains checks in the selectors match entries.
            return other != null && (int)other.Id == (int)Id;
        }

        public override int GetHashCode()
        {
            return Id;
        }
    }
}
