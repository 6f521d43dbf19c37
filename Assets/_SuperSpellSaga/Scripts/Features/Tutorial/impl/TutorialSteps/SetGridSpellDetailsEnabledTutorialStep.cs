using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    /// <summary>
    /// Turns the spell details dialog of the match grid on or off and finishes in the same frame.
    /// </summary>
    public class SetGridSpellDetailsEnabledTutorialStep : ITutorialStep
    {
        private readonly bool isEnabled;

        public SetGridSpellDetailsEnabledTutorialStep(bool isEnabled)
        {
            this.isEnabled = isEnabled;
        }

        public IEnumerator Execute(ITutorialController controller)
        {
            GlobalContext.GetSignal<SetGridSpellDetailsDialogEnabledSignal>().Dispatch(isEnabled);
            yield break;
        }
    }
}
