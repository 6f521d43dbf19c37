/*
 * Restarts a match by loading a scene chosen from the configured game mode's connection mode.
 * Offline matches go back to the matchmaking scene, and every other connection mode loads the game
 * scene again.
 */
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Commands
{
    public class RestartMatchCommand : ICommand
    {
        public void Execute()
        {
            // The configuration model is read when the command runs, so the choice follows
            // whatever game mode is set at that moment.
            if (GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.ConnectionMode == MatchConfiguration.Helpers.EConnectionModes.Offline)
            {
                GlobalContext.GetSignal<LoadSceneSignal>().Dispatch(new LoadSceneVO(Scenes.Matchmaking));
            }
            else
            {
                GlobalContext.GetSignal<LoadSceneSignal>().Dispatch(new LoadSceneVO(Scenes.Game));
            }
        }
    }
}
