/*
 * Blocks until a spell cast starts for the chosen side: the local player by default, or a
 * non-local player when constructed with false. Execute listens to the cast-started signal, checks
 * a flag each frame and removes the listener afterwards.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class WaitForSpellCastTutorialStep : ITutorialStep
    {
        private readonly bool localPlayer;
        private bool spellCasted;

        public WaitForSpellCastTutorialStep(bool localPlayer = true)
        {
            this.localPlayer = localPlayer;
        }

        public IEnumerator Execute(ITutorialController controller)
        {
            spellCasted = false;
            
            GlobalContext.GetSignal<SpellCastStartedSignal>().AddListener(OnSpellCastStarted);

            while (!spellCasted) 
            {
                yield return null;
            }
            
            GlobalContext.GetSignal<SpellCastStartedSignal>().RemoveListener(OnSpellCastStarted);
        }

        private void OnSpellCastStarted(SpellCastVO castVo)
        {
            // Once a matching cast sets the flag, later casts in the same frame cannot clear it;
            // with localPlayer false, a cast by the local player gives false and the wait goes on.
            if (!spellCasted)
            {
                spellCasted = castVo.Caster.IsLocalPlayer == localPlayer;
            }
        }
    }
}
