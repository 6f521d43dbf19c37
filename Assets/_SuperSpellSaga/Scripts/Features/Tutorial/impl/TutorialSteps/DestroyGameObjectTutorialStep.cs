/*
 * Destroys the object created by the InstantiateGameObjectTutorialStep it was given. It reads that
 * step's Instance when it executes, not when it is built, so it must run after the instantiating
 * step. Before then, Instance is null and nothing is destroyed.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class DestroyGameObjectTutorialStep : ITutorialStep
    {
        private readonly InstantiateGameObjectTutorialStep instantiator;

        public DestroyGameObjectTutorialStep(InstantiateGameObjectTutorialStep instantiator)
        {
            this.instantiator = instantiator;
        }

        public IEnumerator Execute(ITutorialController controller)
        {
            if (instantiator.Instance != null)
            {
                // Object.Destroy removes the object at the end of the current frame, not
                // immediately.
                Object.Destroy(instantiator.Instance);
            }

            yield break;
        }
    }
}
