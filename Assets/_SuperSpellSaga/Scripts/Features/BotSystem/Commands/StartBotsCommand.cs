/*
 * Starts every active bot once per match. The shared BotsStarted flag guards it, so a repeated
 * call does nothing.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Bots.impl;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Models;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.BotSystem.Commands
{
    public class StartBotsCommand : ICommand
    {
        private readonly MatchBotModel botModel;

        public StartBotsCommand(MatchBotModel botModel)
        {
            this.botModel = botModel;
        }

        public void Execute()
        {
            if (!botModel.BotsStarted)
            {
                // The flag is set before the loop, so AttachBotToPlayerCommand starts any bot
                // added later right away.
                botModel.BotsStarted = true;

                foreach (BotBehaviourController bot in botModel.ActiveBots)
                {
                    bot.StartBot();
                }
            }
        }
    }
}
