/*
 * Handles a turn handshake received from a match player. It records the reported turn, the arrival
 * time and the game-state hash on that player, and dispatches each carried action for scheduling.
 * It then files the handshake under its turn in the shared HandshakeModel and asks for that turn
 * to be validated. A handshake whose player id matches no known player is only logged.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.Common.secrats;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Fabric.Crashlytics;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Commands.impl;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Commands
{
    public class TurnHandshakeReceivedCommand : ICommand<TurnHandshakeVO>
    {
        private readonly HandshakeModel model;

        public TurnHandshakeReceivedCommand(HandshakeModel model)
        {
            this.model = model;
        }

        public void Execute(TurnHandshakeVO handshake)
        {
            var player = GlobalContext.GetModel<IPlayerModel>().GetPlayer(handshake.MatchPlayerId);
            if (player != null)
            {
                player.ReportedTurn = handshake.Turn;
                // Time.time is seconds since the game started, so ReportedTurnTime marks when this
                // report arrived locally, not when it was sent.
                player.ReportedTurnTime = Time.time;
                player.ReportedGameHashes.Add(handshake.GameStateHash);

                foreach (IAction action in handshake.Actions)
                {
                    GlobalContext.GetSignal<ScheduleActionSignal>().Dispatch(action);
                }

                // The handshake is stored before the validation signal fires because validation
                // reads this turn's OtherHandshakes from the same model.
                model.GetEntry(handshake.Turn).OtherHandshakes.Add(handshake);
                GlobalContext.GetSignal<ValidateHandshakeSignal>().Dispatch(handshake.Turn);
            }
            else
            {
                Debug.LogError("[TurnHandshakeReceivedCommand] Unknown player broadcasted turn!");
            }
        }
    }
}
