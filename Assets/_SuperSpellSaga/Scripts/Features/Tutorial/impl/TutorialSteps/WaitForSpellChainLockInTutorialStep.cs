/*
 * Blocks until the local player locks in a spell chain that passes validation. Execute listens to
 * the local player action signal and checks a flag each frame. OnActionRegistered reacts only to
 * lock-in actions. It looks up the owner's preview chain by the action's chain id and stores the
 * validation result in the flag.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class WaitForSpellChainLockInTutorialStep : ITutorialStep
    {
        private bool lockedIn;
        
        public IEnumerator Execute(ITutorialController controller)
        {
            lockedIn = false;
            GlobalContext.GetSignal<LocalPlayerActionRegisteredSignal>().AddListener(OnActionRegistered);
            
            while (!lockedIn)
            {
                yield return null;
            }
            GlobalContext.GetSignal<LocalPlayerActionRegisteredSignal>().RemoveListener(OnActionRegistered);
        }

        private void OnActionRegistered(IAction action)
        {
            if (action is LockInSelectionAction)
            {
                var playerInputState = GlobalContext.GetModel<IMatchPlayerInputModel>().GetPlayerInputState(action.Owner);
                SpellChain spellChain = playerInputState.GetPreviewSpellChain(action.ActionChainId);
                // The result is assigned, not only set to true, so an invalid lock-in registered
                // in the same frame after a valid one clears the flag and the wait continues; true
                // is passed as the check's second argument.
                lockedIn = GlobalContext.GetService<MatchInputService>().IsSpellChainValid(spellChain, true);
            }
        }
    }
}
