/*
 * Loading step that loads and instantiates each Resources path in PrefabPaths in order. It waits
 * for each load, and for one extra frame after each instantiation. PrefabPaths is public, so paths
 * can be added after construction, including with the empty constructor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading.LoadingSteps
{
    public class PrefabLoadingStep : ILoadingStep
    {
        public readonly List<string> PrefabPaths;

        public PrefabLoadingStep(params string[] prefabPaths)
        {
            this.PrefabPaths = new List<string>(prefabPaths);
        }

        public PrefabLoadingStep()
        {
            this.PrefabPaths = new List<string>();
        }

        public IEnumerator Execute()
        {
            int index = 0;
            // Count is checked again on every pass, so paths appended while the step is running
            // are also loaded.
            while (index < this.PrefabPaths.Count)
            {
                string prefabPath = this.PrefabPaths[index];
                ResourceRequest request = Resources.LoadAsync(prefabPath);
                yield return request;

                Object.Instantiate(request.asset);
                yield return null;

                index++;
            }
        }
    }
}
