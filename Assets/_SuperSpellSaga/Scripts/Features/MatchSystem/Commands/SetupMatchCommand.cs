/*
 * Prepares a new match from the global match configuration model. It rebuilds the player list from
 * the configured participants, dispatches signals that set up the grid and the spell chain input
 * rules, and builds an SSHMatch over the configuration and the match state model. The game mode
 * configures that match before it is started. The ready-to-start signal is not dispatched inline
 * but handed to the timer service with a zero delay.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Models.impl;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using Assets._SuperSpellSaga.Scripts.Game.Match.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using System.Collections.Generic;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Commands
{
    public class SetupMatchCommand : ICommand
    {
        private readonly PlayerModel playerModel;
        private readonly MatchStateModel matchStateModel;

        public SetupMatchCommand(PlayerModel playerModel, MatchStateModel matchStateModel)
        {
            this.playerModel = playerModel;
            this.matchStateModel = matchStateModel;
        }

        public void Execute()
        {
            IMatchConfigurationModel configurationModel = GlobalContext.GetModel<IMatchConfigurationModel>();
            playerModel.PlayerList.Clear();

            LOGGER.LogInfo("Match setup: {0}", configurationModel.GameMode.Name);

            SetupParticipants(configurationModel.MatchParticipants);
            SetupGrid(configurationModel.GameMode);
            SetupInput(configurationModel.GameMode);

            // The match is built around the injected match state model, so it shares state with
            // other users of that model.
            SSHMatch sshMatch = new SSHMatch(configurationModel, matchStateModel);
            // SetupMatch must run before Start so the game mode's setup is in place when the match
            // begins.
            configurationModel.GameMode.SetupMatch(sshMatch);

            sshMatch.Start();

            // The signal is dispatched from the timer callback rather than directly inside
            // Execute. The callback is given a delay of 0.0 and false as the last argument.
            GlobalContext.GetService<TimerService>().AddTimer(() => { GlobalContext.GetSignal<MatchReadyToStartSignal>().Dispatch(); }, 0.0f, false);
        }

        private void SetupGrid(IGameMode gameMode)
        {

            // Only the grid creator and the wave card count from the grid configuration are passed
            // on to the grid setup.
            GlobalContext.GetSignal<SetupGridSignal>().Dispatch(new GridSetupVO(gameMode.GridCreator, gameMode.GridConfiguration.WaveCardCount));
        }

        private void SetupInput(IGameMode gameMode)
        {
            GlobalContext.GetSignal<SetSpellChainInputRulesSignal>().Dispatch(gameMode.SpellChainRuleSet);
        }

        /// <summary>
        /// Each participant's Create result is appended in list order, so the player order matches
        /// the configured participant order.
        /// </summary>
        private void SetupParticipants(List<IMatchParticipant> matchParticipants)
        {
            playerModel.PlayerList.Clear();
            foreach (IMatchParticipant matchParticipant in matchParticipants)
            {
                playerModel.PlayerList.Add(matchParticipant.Create());
            }
        }

        /// <summary>
        /// Logger for this command, used for the match setup info line.
        /// </summary>
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SetupMatchCommand));
    }
}
