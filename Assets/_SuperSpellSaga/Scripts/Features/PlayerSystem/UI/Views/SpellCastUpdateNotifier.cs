/*
 * Relays three global game signals to one plain OnUpdate event. Start subscribes to the grid-entry
 * spawned, grid-entry destroyed and hitpoint-changed signals, and Stop unsubscribes from them;
 * isStarted makes both calls safe to repeat. The two grid handlers compare the event's owner with
 * the player given to SetPlayer and raise OnUpdate only for that player. The hitpoint handler
 * raises it for every player. Dispose stops listening and drops all subscribers.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views
{
    /// <summary>
    /// While started, tells its listeners whenever a value shown for a running cast may have
    /// changed: an entry spawned on or destroyed from the player's grid, or a player's hitpoints
    /// changed.
    /// </summary>
    public class SpellCastUpdateNotifier : IDisposable
    {
        public event Action OnUpdate;

        /// <summary>
        /// Read when each signal arrives, not when Start runs, so SetPlayer can change the player
        /// while the notifier is listening.
        /// </summary>
        private SuperSpellPlayer player;
        private bool isStarted;

        /// <summary>
        /// Until this is called, player is null, so only grid events whose owner is null match.
        /// </summary>
        public void SetPlayer(SuperSpellPlayer player)
        {
            this.player = player;
        }

        public void Start()
        {
            // Without this guard, a second Start would add each handler again, and one signal
            // would then raise OnUpdate twice.
            if (isStarted)
            {
                return;
            }

            isStarted = true;
            GlobalContext.GetSignal<GridEntrySpawnedSignal>().AddListener(OnGridEntrySpawned);
            GlobalContext.GetSignal<GridEntryDestroyedSignal>().AddListener(OnGridEntryDestroyed);
            GlobalContext.GetSignal<PlayerHitpointsChangedSignal>().AddListener(OnHitpointsChanged);
        }

        public void Stop()
        {
            // Stop before Start, or a second Stop, returns here without touching the signals.
            if (!isStarted)
            {
                return;
            }

            isStarted = false;
            GlobalContext.GetSignal<GridEntrySpawnedSignal>().RemoveListener(OnGridEntrySpawned);
            GlobalContext.GetSignal<GridEntryDestroyedSignal>().RemoveListener(OnGridEntryDestroyed);
            GlobalContext.GetSignal<PlayerHitpointsChangedSignal>().RemoveListener(OnHitpointsChanged);
        }

        public void Dispose()
        {
            Stop();
            // Stop runs first so no signal can call Notify during the clear. Clearing the event
            // releases the subscribers, so anything that holds the notifier no longer keeps them
            // alive.
            OnUpdate = null;
        }

        private void OnGridEntrySpawned(SuperSpellPlayer owner, IGridEntry entry)
        {
            if (owner == player)
            {
                Notify();
            }
        }

        private void OnGridEntryDestroyed(IGridEntry entry)
        {
            // A destroyed entry carries no owner argument, so its owner is read through its grid;
            // an entry whose grid is null never notifies.
            if (entry.Grid != null && entry.Grid.Owner == player)
            {
                Notify();
            }
        }

        private void OnHitpointsChanged(SuperSpellPlayer changedPlayer, ObscuredInt oldHitpoints, ObscuredInt newHitpoints)
        {
            // changedPlayer and both hitpoint values are not used, so a change for any player
            // raises OnUpdate.
            Notify();
        }

        private void Notify()
        {
            // A C# event with no subscribers is null, and invoking it would throw.
            if (OnUpdate != null)
            {
                OnUpdate();
            }
        }
    }
}
