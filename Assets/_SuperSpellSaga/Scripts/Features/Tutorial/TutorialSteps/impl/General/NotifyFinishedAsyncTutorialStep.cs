using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals.Menu;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General
{
    /// <summary>
    /// Marks an asynchronous menu tutorial as finished: its id is stored as completed while the
    /// ordered tutorial progress keeps its value, the same way the menu controller marks a
    /// skipped asynchronous tutorial.
    /// </summary>
    public class NotifyFinishedAsyncTutorialStep : ITutorialStep
    {
        private readonly AMainMenuTutorialSequenceDefinition tutorial;

        public NotifyFinishedAsyncTutorialStep(AMainMenuTutorialSequenceDefinition tutorial)
        {
            this.tutorial = tutorial;
        }

        public IEnumerator Execute(ITutorialController controller)
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            GlobalContext.GetSignal<SetTutorialProgressSignal>().Dispatch(user.TutorialProgress.Value, (int)tutorial.Id);
            GlobalContext.GetSignal<OnTutorialProgressUpdatedSignal>().Dispatch(tutorial);
            yield break;
        }
    }
}
