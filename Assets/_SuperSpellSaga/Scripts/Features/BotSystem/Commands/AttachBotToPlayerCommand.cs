/*
 * Attaches a bot controller to a match player unless that player already has one. The new
 * controller goes into the shared MatchBotModel list, the player's ReportedTurn is set to the
 * match's current turn, and the player is marked as a bot. If StartBotsCommand has already run,
 * the new bot starts at once; otherwise it waits for that command to start every listed bot.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Bots.impl;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.BotSystem.Commands
{
    public class AttachBotToPlayerCommand : ICommand<SuperSpellPlayer, BotDefinition>
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AttachBotToPlayerCommand));

        private readonly MatchBotModel botModel;

        public AttachBotToPlayerCommand(MatchBotModel botModel)
        {
            this.botModel = botModel;
        }

        public void Execute(SuperSpellPlayer player, BotDefinition botDefinition)
        {
            // Players are matched with ==, so each player keeps at most one controller, and a
            // repeated attach only logs a warning.
            BotBehaviourController bot = botModel.ActiveBots.Find(activeBot => activeBot.Player == player);

            if (bot == null)
            {
                LOGGER.LogInfo("[AttachBotToPlayerCommand] Attaching bot to player: " + player.PlayerProfile.PlayerName);
                
                bot = BotBehaviourController.Create(player, botDefinition);
                botModel.ActiveBots.Add(bot);

                // Starting from the current turn keeps a late-joining bot in step with the others,
                // which UpdateBotTurnsCommand refreshes at each turn start.
                player.ReportedTurn = GlobalContext.GetModel<IMatchStateModel>().CurrentTurn;
                player.PlayerType = EPlayerTypes.Bot;

                // run new bot immediately
                if (botModel.BotsStarted)
                {
                    bot.StartBot();
                }
            }
            else
            {
                LOGGER.LogWarning("[AttachBotToPlayerCommand] Player already has a bot: " + player.PlayerProfile.PlayerName);
            }
        }
    }
}
