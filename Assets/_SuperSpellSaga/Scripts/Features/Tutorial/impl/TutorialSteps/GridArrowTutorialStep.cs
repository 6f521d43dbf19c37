/*
 * Shows a grid path hint and holds the tutorial until a lock-in action yields a spell chain that
 * passes validation. Execute dispatches the show signal, subscribes two handlers, then checks the
 * lockedIn flag once per frame. OnActionRegistered sets that flag only when a lock-in action's
 * preview chain passes validation, and otherwise shows the path again. Any spell chain update
 * hides the path. Both listeners are removed once the loop ends.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class GridArrowTutorialStep : ITutorialStep
    {
        private readonly GridPathAnimationVO pathData;

        /// <summary>
        /// Shared between Execute's wait loop and OnActionRegistered; reset at the start of each
        /// Execute so the same instance can run again.
        /// </summary>
        private bool lockedIn;
        
        public GridArrowTutorialStep(GridPathAnimationVO pathData)
        {
            this.pathData = pathData;
        }

        public IEnumerator Execute(ITutorialController controller)
        {
            lockedIn = false;
            
            GlobalContext.GetSignal<ShowGridPathSignal>().Dispatch(pathData);
            GlobalContext.GetSignal<SpellChainUpdatedSignal>().AddListener(OnSpellChainUpdated);
            GlobalContext.GetSignal<LocalPlayerActionRegisteredSignal>().AddListener(OnActionRegistered);
            
            // Yielding null waits one frame per pass; the handlers run on signal dispatches in
            // between, so the loop exits on the first check after a valid lock-in.
            while (!lockedIn)
            {
                yield return null;
            }
            
            GlobalContext.GetSignal<SpellChainUpdatedSignal>().RemoveListener(OnSpellChainUpdated);
            GlobalContext.GetSignal<LocalPlayerActionRegisteredSignal>().RemoveListener(OnActionRegistered);
        }

        private void OnActionRegistered(IAction action)
        {
            if (action is LockInSelectionAction)
            {
                var playerInputState = GlobalContext.GetModel<IMatchPlayerInputModel>().GetPlayerInputState(action.Owner);
                SpellChain spellChain = playerInputState.GetPreviewSpellChain(action.ActionChainId);
                // True is passed as the second argument to the service check; an invalid chain
                // leaves lockedIn false and shows the path again, undoing the hide done by
                // OnSpellChainUpdated.
                if (GlobalContext.GetService<MatchInputService>().IsSpellChainValid(spellChain, true))
                {
                    lockedIn = true;
                    GlobalContext.GetSignal<HideGridPathSignal>().Dispatch();
                }
                else
                {
                    GlobalContext.GetSignal<ShowGridPathSignal>().Dispatch(pathData);
                }
            }
        }

        private void OnSpellChainUpdated(ISpellChain spellChain, EActionTypes spellChainActionType)
        {
            GlobalContext.GetSignal<HideGridPathSignal>().Dispatch();
        }
    }
}
