/*
 * Records a new tutorial progress value on the local user model, optionally marks one asynchronous
 * tutorial as done, and sends both to the backend.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals.Menu;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Commands
{
    public class SetTutorialProgressCommand : ICommand<int, int>
    {
        public void Execute(int newTutorialProgress, int asynchronousTutorialId)
        {
            User user = GlobalContext.GetModel<IGameState>().User;
            user.TutorialProgress.Value = newTutorialProgress;

            // Ids of zero or below mean no asynchronous tutorial, so Execute(3, -1) only sets
            // progress to 3 and then sends (3, -1, false).
            if (asynchronousTutorialId > 0)
            {
                user.AsynchronousTutorialProgress.Add(asynchronousTutorialId);
            }

            // Sent after the local model has been updated.
            SetTutorialProgressBackendRequest.SendRequest(newTutorialProgress, asynchronousTutorialId, false);
        }
    }
}
