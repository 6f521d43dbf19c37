/*
 * Enables or disables token updates by dispatching the stored obscured flag together with this
 * step's own Type, then finishes without waiting. The Type goes out as the first signal argument,
 * so every dispatch from this step names SetTokenUpdateTutorialStep as its sender to the
 * listeners.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class SetTokenUpdateTutorialStep : ITutorialStep
    {
        private readonly ObscuredBool updatedEnabled;

        public SetTokenUpdateTutorialStep(ObscuredBool updatedEnabled)
        {
            this.updatedEnabled = updatedEnabled;
        }

        public IEnumerator Execute(ITutorialController controller)
        {
            GlobalContext.GetSignal<SetTokenUpdateEnabledSignal>().Dispatch(GetType(), updatedEnabled);
            yield break;
        }
    }
}
