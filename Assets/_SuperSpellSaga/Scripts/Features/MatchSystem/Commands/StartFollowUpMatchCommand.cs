/*
 * Starts a follow-up match by loading a scene chosen from the configured game mode's connection
 * mode. Offline modes return to the matchmaking scene, and any other mode loads the game scene
 * again.
 */
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Commands
{
    public class StartFollowUpMatchCommand : ICommand
    {
        public void Execute()
        {
            // The connection mode is read when the command executes, so it reflects the
            // configuration at that moment.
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
