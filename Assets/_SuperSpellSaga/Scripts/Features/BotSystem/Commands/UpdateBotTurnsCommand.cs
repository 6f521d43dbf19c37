/*
 * Copies the match's current turn into the ReportedTurn of every active bot's player. BotConfig
 * runs it at each TurnStart phase.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.BotSystem.Commands
{
    public class UpdateBotTurnsCommand : ICommand
    {
        private readonly MatchBotModel botModel;

        public UpdateBotTurnsCommand(MatchBotModel botModel)
        {
            this.botModel = botModel;
        }

        public void Execute()
        {
            // The turn is read once, so all bots get the same value even if the match state
            // changes during the loop.
            var currentTurn = GlobalContext.GetModel<IMatchStateModel>().CurrentTurn;

            foreach (var bot in botModel.ActiveBots)
            {
                bot.Player.ReportedTurn = currentTurn;
            }
        }
    }
}
