/*
 * Detects hit point tampering by keeping, for each player, a separately re-keyed ObscuredInt copy
 * of the last legitimate hit points. Register snapshots every player's value. After that, each
 * match tick and each hit-points-changed signal compares the live or previous value against the
 * copy and reports a mismatch as a local or non-local hit point violation. After each comparison
 * the copy is replaced with the current value under a fresh crypto key. A repeating 3-second timer
 * also occasionally checks each player's memory purity.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;


namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Observers
{
    public class MatchHitPointObserver : BaseMatchObserver
    {
        static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(MatchHitPointObserver));

        /// <summary>
        /// Every player that ticks or signals must already be present when Register runs. OnTick
        /// and OnPlayerHitPointsChanged read this dictionary through the indexer, which throws
        /// KeyNotFoundException for a missing player.
        /// </summary>
        private readonly Dictionary<SuperSpellPlayer, ObscuredInt> hitPointLookUp;

        private TimerHandle timerHandle;

        public MatchHitPointObserver()
        {
            hitPointLookUp = new Dictionary<SuperSpellPlayer, ObscuredInt>();
        }
		
		protected override void Register()
        {
            hitPointLookUp.Clear();
            foreach (var player in GlobalContext.GetModel<IPlayerModel>().GetPlayers())
            {
                hitPointLookUp.Add(player, player.Hitpoints);
            }

            GlobalContext.GetSignal<MatchTickSignal>().AddListener(OnTick);
            GlobalContext.GetSignal<PlayerHitpointsChangedSignal>().AddListener(OnPlayerHitPointsChanged);

            // Fires OnTimerUpdate every 3 seconds, repeating. The handle is kept so Unregister can
            // remove this exact timer.
            timerHandle = GlobalContext.GetService<TimerService>().AddTimer(OnTimerUpdate, 3f, true, -1);
        }

        protected override void Unregister()
        {
            GlobalContext.GetSignal<MatchTickSignal>().RemoveListener(OnTick);
            GlobalContext.GetSignal<PlayerHitpointsChangedSignal>().RemoveListener(OnPlayerHitPointsChanged);

            hitPointLookUp.Clear();

            GlobalContext.GetService<TimerService>().RemoveTimer(timerHandle);
        }

        private void OnTimerUpdate()
        {
            // The integer Range excludes its upper bound, so this is true for one value in four.
            // The purity check therefore runs on about a quarter of firings, roughly once every 12
            // seconds on average.
            if (UnityEngine.Random.Range(0, 4) == 0)
            {
                foreach (var player in GlobalContext.GetModel<IPlayerModel>().GetPlayers())
                {
                    if (!player.CheckMemoryPurity())
                    {
                        ReportViolation(player);
                    }
                }
            }
            
        }

        private void OnTick()
        {
            foreach (var player in GlobalContext.GetModel<IPlayerModel>().GetPlayers())
            {
                // The copy was re-keyed separately, so altering the player's value in memory
                // leaves the two unequal.
                if (hitPointLookUp[player] != player.Hitpoints) // has been tampered
                {
                    ReportViolation(player);
                }

                // The copy is refreshed even after a mismatch, so one tampering is reported on one
                // tick rather than on every following tick.
                var hp = player.Hitpoints;
                hp.RandomizeCryptoKey(); // re-encrypt
                hitPointLookUp[player] = hp; // apply valid state
            }
        }

        private void OnPlayerHitPointsChanged(SuperSpellPlayer player, ObscuredInt prevHitPoints, ObscuredInt newHitPoints)
        {
            var checkHitPoints = hitPointLookUp[player];
            // Compares the signal's previous value with the copy, so a change made to the player's
            // hit points outside the signal path is caught here.
            if (prevHitPoints != checkHitPoints)
            {
                ReportViolation(player);
            }

            newHitPoints.RandomizeCryptoKey(); // re-encrypt
            hitPointLookUp[player] = newHitPoints; // apply valid state
        }

        private void ReportViolation(SuperSpellPlayer player)
        {
            var violation = new MatchViolation(
                player.IsLocalPlayer ? EViolationTypes.Local_Hp : EViolationTypes.NonLocal_Hp
            );
            violation.Description = $"{player.MatchPlayerId} - {player.PlayerProfile.PlayerName}";
            ReportViolation(violation);
        }
    }
}
