/*
 * Switches every player into sudden death mode and then announces the switch through
 * SuddenDeathModeStartedSignal.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Commands
{
    public class StartSuddenDeathModeCommand : ICommand
    {
        public void Execute()
        {
            Debug.Log("start sudden death");

            // GetPlayers fills a list that the caller supplies, so a fresh list is created for
            // each run.
            List<SuperSpellPlayer> playerList = new List<SuperSpellPlayer>();
            GlobalContext.GetModel<IPlayerModel>().GetPlayers(playerList);
            foreach (SuperSpellPlayer player in playerList)
            {
                player.SetSuddenDeathMode();
            }

            // The signal is sent only after all players have been switched.
            GlobalContext.GetSignal<SuddenDeathModeStartedSignal>().Dispatch();
        }
    }
}
