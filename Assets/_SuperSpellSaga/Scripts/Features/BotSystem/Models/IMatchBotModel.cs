/*
 * Model exposing whether match bots have started and are paused, both held as anti-cheat obscured
 * booleans.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.BotSystem.Models
{
    public interface IMatchBotModel : IModel
    {
        ObscuredBool BotsStarted { get; }
        
        ObscuredBool BotsPaused { get; }
    }
}
