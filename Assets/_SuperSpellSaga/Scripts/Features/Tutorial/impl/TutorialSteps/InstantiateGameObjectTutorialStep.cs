/*
 * Creates a copy of a prefab when it executes and keeps it in Instance, so a
 * DestroyGameObjectTutorialStep holding this step can remove it later. Instance is null until
 * Execute runs, and each execution replaces it with a new copy.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class InstantiateGameObjectTutorialStep : ITutorialStep
    {
        public GameObject Instance { get; private set; }

        private readonly GameObject prefab;
        private readonly Transform parent;

        public InstantiateGameObjectTutorialStep(GameObject prefab, Transform parent = null)
        {
            this.parent = parent;
            this.prefab = prefab;
        }

        public IEnumerator Execute(ITutorialController controller)
        {
            // With no parent the copy goes to the scene root; with false, it keeps the prefab's
            // local transform under the parent.
            Instance = Object.Instantiate(prefab, parent, false);
            yield break;
        }
    }
}
