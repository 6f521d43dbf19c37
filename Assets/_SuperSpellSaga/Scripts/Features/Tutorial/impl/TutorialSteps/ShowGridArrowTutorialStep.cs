/*
 * Shows a grid path hint and blocks the tutorial until the local player's spell chain is locked
 * in. The hint is hidden when the player starts a chain and comes back when the chain is cleared
 * or a lock-in fails. Execute subscribes three handlers, checks the running flag each frame, then
 * hides the path and unsubscribes. Only the lock-in handler ends the step, and all three handlers
 * ignore chains owned by other players.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class ShowGridArrowTutorialStep : ITutorialStep
    {
        private readonly GridPathAnimationVO pathData;

        /// <summary>
        /// Cleared only by OnSpellChainLockIn; set in Execute so the same instance can run again.
        /// </summary>
        private bool running;
        
        public ShowGridArrowTutorialStep(GridPathAnimationVO pathData)
        {
            this.pathData = pathData;
        }
        
        public IEnumerator Execute(ITutorialController controller)
        {
            running = true;
            
            GlobalContext.GetSignal<SpellChainUpdatedSignal>().AddListener(OnSpellChainUpdated);
            GlobalContext.GetSignal<ShowGridPathSignal>().Dispatch(pathData);
            GlobalContext.GetSignal<SpellChainLockedInSignal>().AddListener(OnSpellChainLockIn);
            GlobalContext.GetSignal<SpellChainLockInFailedSignal>().AddListener(OnSpellChainLockInFailed);
            
            while (running)
            {
                yield return null;
            }
            
            // Hiding before unsubscribing means the hint is gone when the step ends, whatever
            // state the handlers left it in.
            GlobalContext.GetSignal<HideGridPathSignal>().Dispatch();
            GlobalContext.GetSignal<SpellChainUpdatedSignal>().RemoveListener(OnSpellChainUpdated);
            GlobalContext.GetSignal<SpellChainLockedInSignal>().RemoveListener(OnSpellChainLockIn);
            GlobalContext.GetSignal<SpellChainLockInFailedSignal>().RemoveListener(OnSpellChainLockInFailed);
        }

        private void OnSpellChainUpdated(ISpellChain spellChain, EActionTypes actionType)
        {
            if (!spellChain.Owner.IsLocalPlayer)
            {
                return;
            }
            
            // Hides only on the first selection: ChainLength 1 after a Select means the chain has
            // just started, while longer chains leave the hint as it is.
            if (actionType == EActionTypes.Select)
            {
                if (spellChain.ChainLength == 1)
                {
                    GlobalContext.GetSignal<HideGridPathSignal>().Dispatch();
                }
            }
            else if (actionType == EActionTypes.Deselect)
            {
                // A Deselect that empties the chain, for example going from length 1 to 0, brings
                // the hint back so the player can start over.
                if (spellChain.ChainLength == 0)
                {
                    GlobalContext.GetSignal<ShowGridPathSignal>().Dispatch(pathData);
                }
            }
        }

        private void OnSpellChainLockIn(ISpellChain spellChain)
        {
            if (spellChain.Owner.IsLocalPlayer)
            {
                running = false;
            }
        }

        private void OnSpellChainLockInFailed(ISpellChain spellChain)
        {
            if (spellChain.Owner.IsLocalPlayer)
            {
                GlobalContext.GetSignal<ShowGridPathSignal>().Dispatch(pathData);
            }
        }
    }
}
