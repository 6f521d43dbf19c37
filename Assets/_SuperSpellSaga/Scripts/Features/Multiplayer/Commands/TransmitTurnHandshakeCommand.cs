/*
 * Builds the local player's handshake for the current turn and transmits it through the RPC
 * handler. The handshake bundles the player's match id, the turn, how many times the player's
 * random generator has been used, the game hash from MatchHashService and a copy of the pending
 * actions taken at this moment. It is stored in the handshake model under that turn before it is
 * sent, and a validation signal for the same turn is dispatched last, so validation can find the
 * local entry.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Components;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Commands
{
    public class TransmitTurnHandshakeCommand : ICommand
    {
        private readonly MatchRpcHandler rpcHandler;
        private readonly HandshakeModel model;

        public TransmitTurnHandshakeCommand(MatchRpcHandler rpcHandler, HandshakeModel model)
        {
            this.rpcHandler = rpcHandler;
            this.model = model;
        }

        public void Execute()
        {
            long hash = GlobalContext.GetService<MatchHashService>().GetGameHash();
            SuperSpellPlayer localPlayer = GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();

            // The reported turn and time are stored on the player before the handshake is built,
            // because the handshake and the model entry both read the turn back from the player.
            localPlayer.ReportedTurn = GlobalContext.GetModel<IMatchStateModel>().CurrentTurn;
            localPlayer.ReportedTurnTime = Time.time;
            RandomGenerator randomGenerator = GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(localPlayer);
            TurnHandshakeVO handshake = new TurnHandshakeVO(localPlayer.MatchPlayerId, localPlayer.ReportedTurn, randomGenerator.UsageCount, hash);

            IMatchActionModel actionModel = GlobalContext.GetModel<IMatchActionModel>();
            handshake.Actions.AddRange(actionModel.PendingActions);
            model.GetEntry(localPlayer.ReportedTurn).LocalHandshake = handshake;

            rpcHandler.TransmitHandshake(handshake);
            GlobalContext.GetSignal<ValidateHandshakeSignal>().Dispatch(handshake.Turn);
        }
    }
}
