/*
 * Handles a Photon player returning during a running match. It looks up that player's in-match
 * entity by Photon ID and dispatches the signal that detaches the bot controlling it. Outside a
 * running match nothing happens.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Entities;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Commands
{
    public class PlayerReconnectedToMatchCommand : ICommand<PhotonPlayer>
    {
        public void Execute(PhotonPlayer player)
        {
            if (GlobalContext.GetModel<IMatchStateModel>().IsMatchRunning)
            {
                Debug.Log("Player reconnected match :D");
                new MatchClient(player);
                var playerWhoReconnect = GlobalContext.GetModel<IPlayerModel>().GetPlayer(player.ID);
                
                // A null lookup result, meaning an ID unknown to the player model, sends no detach
                // signal.
                if (playerWhoReconnect != null)
                    GlobalContext.GetSignal<DetachBotFromPlayerSignal>().Dispatch(playerWhoReconnect);
            }
        }
    }
}
