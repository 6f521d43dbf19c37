/*
 * Detects tampering with each player's killed flag by keeping a separately re-keyed ObscuredBool
 * copy for each player. Register snapshots the flags. PlayerKilledSignal sets the copy to true.
 * Each match tick compares the copy with the live flag and reports a local or non-local IsKilled
 * violation on a mismatch. Unlike the hit point observer, Unregister leaves the copies in place;
 * Register clears them before the next snapshot.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Observers
{
    public class MatchIsKilledObserver : BaseMatchObserver
    {
        static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(MatchIsKilledObserver));

        private readonly Dictionary<SuperSpellPlayer, ObscuredBool> flagLookUp;

        public MatchIsKilledObserver()
        {
            flagLookUp = new Dictionary<SuperSpellPlayer, ObscuredBool>();
        }
        
        protected override void Register()
        {
            flagLookUp.Clear();
            foreach (var player in GlobalContext.GetModel<IPlayerModel>().GetPlayers())
            {
                flagLookUp.Add(player, player.IsKilled);
            }

            GlobalContext.GetSignal<MatchTickSignal>().AddListener(OnTick);
            GlobalContext.GetSignal<PlayerKilledSignal>().AddListener(OnPlayerKilled);
        }

        protected override void Unregister()
        {
            GlobalContext.GetSignal<MatchTickSignal>().RemoveListener(OnTick);
            GlobalContext.GetSignal<PlayerKilledSignal>().RemoveListener(OnPlayerKilled);
        }

        private void OnTick()
        {
            foreach (var player in GlobalContext.GetModel<IPlayerModel>().GetPlayers())
            {
                // A mismatch covers both directions: a live flag set to true without the signal,
                // or reset to false after it.
                if (flagLookUp[player] != player.IsKilled) // has been tampered
                {
                    var violation = new MatchViolation(
                        player.IsLocalPlayer ? EViolationTypes.Local_IsKilled : EViolationTypes.NonLocal_IsKilled
                    );
                    violation.Description = $"{player.MatchPlayerId} - {player.PlayerProfile.PlayerName}";
                    ReportViolation(violation);

                    // The copy is refreshed only on a mismatch. Adopting the live value means the
                    // same change is reported once, not on every tick.
                    var isKilled = player.IsKilled;
                    isKilled.RandomizeCryptoKey(); // re-encrypt
                    flagLookUp[player] = isKilled; // apply valid state
                }
            }
        }

        private void OnPlayerKilled(SuperSpellPlayer player)
        {
            // The copy becomes true whatever it held before, so the signal itself never counts as
            // a violation.
            ObscuredBool isKilled = true;
            isKilled.RandomizeCryptoKey(); // re-encrypt
            flagLookUp[player] = isKilled; // apply valid state
        }
    }
}
