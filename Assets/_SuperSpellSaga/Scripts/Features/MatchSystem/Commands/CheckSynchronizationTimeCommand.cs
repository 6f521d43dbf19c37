/*
 * When executed while Photon is connected and not offline, checks whether ten or more seconds have
 * passed since the match state's sync start time. If so, it disconnects and switches Photon to
 * offline mode. It then dispatches a signal for each opponent of the local player, attaching the
 * bot the bot definition service picks for that player.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Models.impl;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Commands
{
    public class CheckSynchronizationTimeCommand : ICommand
    {
        private readonly MatchStateModel matchStateModel;
        private readonly PlayerModel playerModel;

        public CheckSynchronizationTimeCommand(MatchStateModel matchStateModel, PlayerModel playerModel)
        {
            this.matchStateModel = matchStateModel;
            this.playerModel = playerModel;
        }

        public void Execute()
        {
            if (PhotonNetwork.connected && !PhotonNetwork.offlineMode)
            {
                // Time.time is seconds since the game started; e.g. SyncStartTime 3 and Time.time
                // 13.2 give 10.2, which is at least 10, so the fallback runs.
                if (Time.time - matchStateModel.SyncStartTime >= 10)
                {
                    PhotonNetwork.Disconnect();

                    // Offline mode makes the outer check fail on later executions, so the fallback
                    // runs once per connection.
                    PhotonNetwork.offlineMode = true;
                    
                    // The opponents are looked up relative to the local player from the player
                    // model. Each one gets its own bot choice.
                    foreach (SuperSpellPlayer player in GlobalContext.GetService<PlayerService>().GetOpponents(playerModel.GetLocalPlayer()))
                    {
                        GlobalContext.GetSignal<AttachBotToPlayerSignal>().Dispatch(player, GlobalContext.GetService<BotDefintionService>().GetAppropriatedBotByPlayer(player));
                    }

                    matchStateModel.SyncStartTime--;
                }
            }
        }
    }
}
