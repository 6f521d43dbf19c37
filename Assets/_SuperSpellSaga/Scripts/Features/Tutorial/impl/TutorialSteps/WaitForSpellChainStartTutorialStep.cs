/*
 * Blocks until the player given at construction starts a spell chain. Execute listens to spell
 * chain updates and checks a flag each frame; the handler clears it only on a Select that leaves
 * that player's chain at length 1, which is the first selected element.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class WaitForSpellChainStartTutorialStep : ITutorialStep
    {
        private readonly SuperSpellPlayer castingPlayer;
        
        private bool running;

        public WaitForSpellChainStartTutorialStep(SuperSpellPlayer castingPlayer)
        {
            this.castingPlayer = castingPlayer;
        }

        public IEnumerator Execute(ITutorialController controller)
        {
            running = true;
            GlobalContext.GetSignal<SpellChainUpdatedSignal>().AddListener(OnSpellChainUpdated);
            
            while (running)
            {
                yield return null;
            }
            
            GlobalContext.GetSignal<SpellChainUpdatedSignal>().RemoveListener(OnSpellChainUpdated);
        }

        private void OnSpellChainUpdated(ISpellChain spellChain, EActionTypes actionType)
        {
            // Requiring ChainLength 1 skips selections that extend an existing chain: a Select
            // that brings the chain to 2 or more, or any Deselect, leaves the step waiting.
            if (actionType == EActionTypes.Select && spellChain.Owner == castingPlayer && spellChain.ChainLength == 1)
            {
                running = false;
            }
        }
    }
}
