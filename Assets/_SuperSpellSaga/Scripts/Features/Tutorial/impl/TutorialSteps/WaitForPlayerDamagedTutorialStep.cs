/*
 * Blocks until the player given at construction takes damage. Execute listens to the damage signal
 * and checks a flag each frame. OnPlayerDamaged clears the flag when the damage result's target
 * equals that player under ==, and damage to anyone else is ignored. The listener is removed once
 * the wait ends.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class WaitForPlayerDamagedTutorialStep : ITutorialStep
    {
        private readonly SuperSpellPlayer target;
        
        private bool waitingForDamage;
        
        public WaitForPlayerDamagedTutorialStep(SuperSpellPlayer target)
        {
            this.target = target;
        }
        
        public IEnumerator Execute(ITutorialController controller)
        {
            // Reset on each run, so damage dealt before Execute starts does not count.
            waitingForDamage = true;
            GlobalContext.GetSignal<PlayerReceivedDamageSignal>().AddListener(OnPlayerDamaged);
            
            while (waitingForDamage)
            {
                yield return null;
            }
            
            GlobalContext.GetSignal<PlayerReceivedDamageSignal>().RemoveListener(OnPlayerDamaged);
        }

        private void OnPlayerDamaged(DamageResult vo)
        {
            if (vo.Target == target)
            {
                waitingForDamage = false;
            }
        }
        
    }
}
