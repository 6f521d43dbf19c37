/*
 * Hands a bot-controlled player back to human control. It finds that player's controller in the
 * shared list, writes a DetachBotEvent to the match log, resets the player type, stops the
 * controller and drops it from the list. A player with no controller is left unchanged and nothing
 * is logged.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Bots.impl;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.BotSystem.Commands
{
    public class DetachBotFromPlayerCommand : ICommand<SuperSpellPlayer>
    {
        private readonly MatchBotModel botModel;

        public DetachBotFromPlayerCommand(MatchBotModel botModel)
        {
            this.botModel = botModel;
        }

        public void Execute(SuperSpellPlayer player)
        {
            BotBehaviourController bot = botModel.ActiveBots.Find(activeBot => activeBot.Player == player);

            if (bot != null)
            {
                // The event is logged first, while the player is still recorded as a bot.
                var log = new DetachBotEvent();
                var matchLogger = GlobalContext.GetService<MatchLogger>();
                matchLogger.Log(log, player);

                player.PlayerType = EPlayerTypes.Human;
                bot.StopBot();
                // Removing the controller means later start, stop and turn updates no longer reach
                // it.
                botModel.ActiveBots.Remove(bot);
            }
        }
    }
}
