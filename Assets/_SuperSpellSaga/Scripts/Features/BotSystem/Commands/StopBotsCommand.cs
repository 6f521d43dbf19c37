/*
 * Stops every active bot and clears the shared BotsStarted flag. If the bots were not started, the
 * call does nothing.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Bots.impl;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Models;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.BotSystem.Commands
{
    public class StopBotsCommand : ICommand
    {
        private readonly MatchBotModel botModel;

        public StopBotsCommand(MatchBotModel botModel)
        {
            this.botModel = botModel;
        }

        public void Execute()
        {
            if (botModel.BotsStarted)
            {
                // Once the flag is cleared, bots attached later are only listed and not started.
                botModel.BotsStarted = false;

                foreach (BotBehaviourController bot in botModel.ActiveBots)
                {
                    bot.StopBot();
                }
            }
        }
    }
}
