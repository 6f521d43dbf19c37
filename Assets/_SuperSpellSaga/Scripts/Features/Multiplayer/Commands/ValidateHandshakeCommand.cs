/*
 * Compares, for one turn, the local handshake's game-state hash with each handshake received for
 * that turn, and records a mismatch if any of them differs. The check needs both the local
 * handshake and at least one other handshake in the HandshakeModel entry, so an early call simply
 * returns until both exist. Once checked, the entry is deleted. On a mismatch, the model is
 * flagged, the event is written to the match log and to Crashlytics keys, and a signal carries the
 * mismatch onward.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.Common.secrats;
using Assets._SuperSpellSaga.Scripts.Features.ExceptionHandling.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Services;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Exceptions;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.NetworkConnection.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Webservice.api;
using CodeStage.AntiCheat.ObscuredTypes;
using Fabric.Crashlytics;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Commands.impl;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Commands
{
    public class ValidateHandshakeCommand : ICommand<ObscuredInt>
    {
        private readonly HandshakeModel model;

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ValidateHandshakeCommand));

        public ValidateHandshakeCommand(HandshakeModel model)
        {
            this.model = model;
        }

        public void Execute(ObscuredInt turn)
        {
            HandshakeModel.HandshakeEntry entry = model.GetEntry(turn);
            // This returns without deleting the entry, so a later call for the same turn can still
            // complete the check once the missing handshake arrives.
            if (entry.LocalHandshake == null || entry.OtherHandshakes.Count == 0) return;

            bool foundMismatch = false;
            foreach (TurnHandshakeVO otherHandshake in entry.OtherHandshakes)
            {
                if(otherHandshake.GameStateHash != entry.LocalHandshake.GameStateHash)
                {
                    foundMismatch = true;
                    break;
                }
            }

            // The entry is removed whether or not a mismatch was found, and the local variable
            // keeps it for building HashcodeMismatch and for logging below.
            model.DeleteEntry(turn);
            if (foundMismatch)
            {
                var mismatch = new HashcodeMismatch(entry);
                model.OccuredMismatches.Add(mismatch);
                model.HasUnhandledMismatches = true;
                LogMismatch(turn, entry);
                GlobalContext.GetSignal<HandshakeHashMismatchOccuredSignal>().Dispatch(mismatch);
            }
        }

        /// <summary>
        /// Sets the match id, observer hash, turn and per-player state as Crashlytics keys, and
        /// writes the serialized match log to the error log. It then logs a
        /// HashcodeMismatchException, so every key is already set when the exception is reported.
        /// </summary>
        private void LogMismatch(int turn, HandshakeModel.HandshakeEntry entry)
        {
            MatchLogger matchLogger = GlobalContext.GetService<MatchLogger>();
            matchLogger.Log(new HashcodeMissmatchEvent(), null);

            String matchId = GlobalContext.GetModel<IMatchConfigurationModel>().MatchId;
            
            Crashlytics.SetKeyValue("type", "Hashcode mismatch");
            Crashlytics.SetKeyValue("matchId", matchId);
            Crashlytics.SetKeyValue("hash", GlobalContext.GetService<MatchObserverService>().GetHash());
            Crashlytics.SetKeyValue("turn", turn.ToString());
            String log = matchLogger.GetSerializedLogAsString();

            LOGGER.LogError("Hashcode mismatch Log: ");
            LOGGER.LogError(log);

            SetPlayerState(entry.LocalHandshake);
            foreach (var otherHandshake in entry.OtherHandshakes)
            {
                SetPlayerState(otherHandshake);
            }

            var ex = new HashcodeMismatchException();
            LOGGER.LogException("Match Hashcode mismatch", ex);
        }

        /// <summary>
        /// Keys are prefixed with LocalPlayer_ or Opponent_, so with more than one opponent the
        /// Opponent_ keys end up holding the last handshake in the loop. The _rand value is the
        /// local randomizer usage count for that player and _repRand is the count the handshake
        /// reported, which lets the two be compared.
        /// </summary>
        private void SetPlayerState(TurnHandshakeVO handshake)
        {
            SuperSpellPlayer player = GlobalContext.GetModel<IPlayerModel>().GetPlayer(handshake.MatchPlayerId);
            var label = player.IsLocalPlayer ? "LocalPlayer_" : "Opponent_";
            Crashlytics.SetKeyValue(label + "tag", player.PlayerProfile.PlayerTag);
            Crashlytics.SetKeyValue(label + "name", player.PlayerProfile.PlayerName);
            Crashlytics.SetKeyValue(label + "hash", handshake.GameStateHash.ToString());
            Crashlytics.SetKeyValue(label + "type", player.PlayerType.ToString());
            Crashlytics.SetKeyValue(label + "_rand", GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(player).UsageCount.ToString());
            Crashlytics.SetKeyValue(label + "_repRand", handshake.RandomizerCount.ToString());
        }
    }
}
