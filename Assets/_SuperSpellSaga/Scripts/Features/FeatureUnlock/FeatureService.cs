/*
 * Tracks the lock status of each registered feature. A barrier computes a status from the user, an
 * optional override replaces it, and the result becomes the feature's Status. Nothing is evaluated
 * before UserLoadedSignal; that load evaluates and announces every feature. Each UserUpdatedSignal
 * or explicit update re-evaluates, and only changes are announced through
 * FeatureStatusChangedSignal. When a barrier newly opens but an override keeps the feature closed,
 * FeatureReadyToUnlockSignal is raised.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Entities;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock
{
    public class FeatureService : IService
    {
        /// <summary>
        /// Searched linearly by feature; RegisterFeature and GetState keep at most one entry per
        /// feature.
        /// </summary>
        private readonly List<FeatureState> states;
        /// <summary>
        /// False until the first UserLoadedSignal; every update path returns early while it is
        /// false.
        /// </summary>
        private bool isInitialized;

        #region Logger

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof (FeatureService));

        #endregion Logger

        public FeatureService()
        {
            states = new List<FeatureState>();
            GlobalContext.GetSignal<UserLoadedSignal>().AddListener(OnUserLoaded);
            GlobalContext.GetSignal<UserUpdatedSignal>().AddListener(OnUserUpdated);
        }

        /// <summary>
        /// Duplicate registration throws. Status is forced to LOCKED until evaluation, while
        /// BarrierStatus keeps the passed status. That passed status is what the first UpdateState
        /// compares as the old barrier status.
        /// </summary>
        public void RegisterFeature(EFeatures feature, EFeatureStatus status, IFeatureBarrier barrier)
        {
            if (GetState(feature) != null)
                throw new Exception("Feature '" + feature + "' is already registered!");
            FeatureState state = new FeatureState(feature, status, barrier);
            state.Status = EFeatureStatus.LOCKED;
            states.Add(state);
        }

        private FeatureState GetState(EFeatures feature, bool createIfNull = false)
        {
            foreach (FeatureState state in states)
                if (state.Feature == feature)
                    return state;
            // Only OverrideStatus passes createIfNull, so an override can apply to a feature that
            // was never registered.
            if (createIfNull)
            {
                FeatureState state = new FeatureState(feature, EFeatureStatus.UNLOCKED,
                    new UnlockedBarrier());
                states.Add(state);
                return state;
            }
            return null;
        }

        public EFeatureStatus GetFeatureStatus(EFeatures feature)
        {
            var state = GetState(feature);
            // Unregistered features count as UNLOCKED.
            if (state == null) return EFeatureStatus.UNLOCKED;
            return state.Status;
        }

        public bool HasStatus(EFeatures feature, EFeatureStatus status)
        {
            return GetFeatureStatus(feature) == status;
        }

        public void OverrideStatus(EFeatures feature, EFeatureStatus status)
        {
            FeatureState state = GetState(feature, true);
            state.StatusOverride = status;
            LOGGER.LogInfo("Feature '{0}' status overriden with '{1}'", feature, status);
            // Before the user loads, the override is only stored, and OnUserLoaded applies it.
            UpdateState(state);
        }

        public void ClearStatusOverride(EFeatures feature)
        {
            // Clearing the override of an unregistered feature does nothing.
            FeatureState state = GetState(feature);
            if (state != null)
            {
                LOGGER.LogInfo("Cleared status override of Feature '{0}'", feature);
                state.StatusOverride = null;
                UpdateState(state);
            }
        }

        public void UpdateStates()
        {
            if (!isInitialized) return;
            foreach (FeatureState state in states)
                UpdateState(state);
        }

        public void UpdateState(EFeatures feature)
        {
            if (!isInitialized) return;
            var state = GetState(feature);
            if (state != null)
                UpdateState(state);
        }

        /// <summary>
        /// Example: the barrier goes from LOCKED to UNLOCKED with override LOCKED, so Status stays
        /// LOCKED and only the ready signal fires. With no override, Status becomes UNLOCKED, no
        /// ready signal fires, and the changed signal does.
        /// </summary>
        private void UpdateState(FeatureState state)
        {
            if (!isInitialized) return;
            EFeatureStatus oldStatus = state.Status;
            EFeatureStatus oldBarrierStatus = state.BarrierStatus;
            // Uses the game state's user, not a user passed by a signal.
            var user = GlobalContext.GetModel<IGameState>().User;
            state.BarrierStatus = state.Barrier.GetFeatureStatus(user);
            state.Status = state.StatusOverride ?? state.BarrierStatus;
            if (state.BarrierStatus == EFeatureStatus.UNLOCKED
                && oldBarrierStatus != EFeatureStatus.UNLOCKED
                && state.Status != EFeatureStatus.UNLOCKED)
            {
                LOGGER.LogInfo("Feature '{0}' is ready to be unlocked manually!", state.Feature);
                GlobalContext.GetSignal<FeatureReadyToUnlockSignal>().Dispatch(state.Feature);
            }
            // A re-evaluation that leaves Status unchanged raises no status-changed signal.
            if (state.Status == oldStatus) return;
            LOGGER.LogInfo("Status of feature '{0}' changed to '{1}'", state.Feature, state.Status);
            GlobalContext.GetSignal<FeatureStatusChangedSignal>().Dispatch(state.Feature, state.Status);
        }

        private void OnUserUpdated(User user)
        {
            UpdateStates();
        }

        private void OnUserLoaded(User user)
        {
            // Set before the loop so that UpdateState calls made by listeners during the
            // dispatches below are not skipped.
            isInitialized = true;
            foreach (FeatureState state in states)
            {
                // Uses the user from the signal; this pass never raises
                // FeatureReadyToUnlockSignal.
                state.BarrierStatus = state.Barrier.GetFeatureStatus(user);
                // An override wins over the barrier, as in UpdateState; every feature dispatches its
                // status, even if unchanged.
                state.Status = state.StatusOverride ?? state.BarrierStatus;
                LOGGER.LogInfo("Set initial status of feature '{0}' to '{1}'", state.Feature, state.Status);
                GlobalContext.GetSignal<FeatureStatusChangedSignal>().Dispatch(state.Feature, state.Status);
            }
        }
    }
}
