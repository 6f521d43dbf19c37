/*
 * Holds a tutorial step until SpellBlockedSignal fires after the step has started. Execute sets a
 * flag and subscribes, then yields one frame at a time until OnSpellBlocked clears the flag, and
 * finally unsubscribes. Blocks that happen before Execute runs are not seen.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    /// <summary>
    /// Waits until a shield blocks damage, wholly or in part.
    /// </summary>
    public class WaitForBlockTutorialStep : ITutorialStep
    {
        private bool waitingForBlock;

        public IEnumerator Execute(ITutorialController controller)
        {
            // The flag is set again on each run, so a reused instance waits anew.
            waitingForBlock = true;
            GlobalContext.GetSignal<SpellBlockedSignal>().AddListener(OnSpellBlocked);

            while (waitingForBlock)
            {
                yield return null;
            }

            GlobalContext.GetSignal<SpellBlockedSignal>().RemoveListener(OnSpellBlocked);
        }

        private void OnSpellBlocked(DamageBlockVO vo)
        {
            // Any block ends the wait on the next frame; the details of the block are ignored.
            waitingForBlock = false;
        }
    }
}
