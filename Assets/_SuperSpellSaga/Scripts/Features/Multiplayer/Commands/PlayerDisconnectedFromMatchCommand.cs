/*
 * Handles a Photon player leaving. While a match is running, it looks up that player's in-match
 * entity by Photon ID and dispatches a signal that attaches a bot chosen for that player. It then
 * closes the local Photon connection and switches PUN to offline mode. Outside a running match the
 * command does nothing.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Entities;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Commands
{
    public class PlayerDisconnectedFromMatchCommand : ICommand<PhotonPlayer>
    {
        public void Execute(PhotonPlayer player)
        {
            if (GlobalContext.GetModel<IMatchStateModel>().IsMatchRunning)
            {
                Debug.Log("Player left match o.O");
                new MatchClient(player);

                var playerWhoDisconnected = GlobalContext.GetModel<IPlayerModel>().GetPlayer(player.ID);
                // The bot is picked by the BotDefintionService from the same player entity that
                // receives it. The lookup runs before the disconnect below.
                GlobalContext.GetSignal<BotSystem.Signals.AttachBotToPlayerSignal>().Dispatch(playerWhoDisconnected, GlobalContext.GetService<BotDefintionService>().GetAppropriatedBotByPlayer(playerWhoDisconnected));
                PhotonNetwork.Disconnect();
                // Offline mode is set only after Disconnect, so the rest of the match runs locally
                // without a room.
                PhotonNetwork.offlineMode = true;
            }
        }
    }
}
