/*
 * Command that sets the shared match bot model's paused flag from its argument, writing only when
 * the value differs.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Models;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.BotSystem.Commands
{
    public class PauseBotsCommand : ICommand<ObscuredBool>
    {
        private readonly MatchBotModel model;
        public PauseBotsCommand(MatchBotModel model) {
            this.model = model;
        }

        public void Execute(ObscuredBool pause) {
            // Repeating the current value, such as pausing already-paused bots, writes nothing.
            if (pause != model.BotsPaused) {
                model.BotsPaused = pause;
            }
        }
    }
}
