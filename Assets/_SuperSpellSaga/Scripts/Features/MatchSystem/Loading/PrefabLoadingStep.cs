/*
 * Adds up how many instances of each prefab should be preloaded and turns the totals into a list
 * of PreloadEntry values. Registrations for the same GameObject are summed, and Reset clears every
 * total so the collector can be reused.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading.LoadingSteps;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading
{
    public class PreloadCollector
    {
        /// <summary>
        /// Maps each prefab to its summed preload count.
        /// </summary>
        private readonly Dictionary<UnityEngine.GameObject, int> preloads;

        public PreloadCollector()
        {
            this.preloads = new Dictionary<UnityEngine.GameObject, int>();
        }

        public void Reset()
        {
            this.preloads.Clear();
        }

        public void RegisterPreload(UnityEngine.GameObject asset, int amount)
        {
            // A missing key leaves preloadAmount at 0. For example, registering prefab A with 2
            // and then with 3 stores 5.
            preloads.TryGetValue(asset, out int preloadAmount);

            preloadAmount += amount;

            preloads[asset] = preloadAmount;
        }

        public List<PreloadEntry> GeneratePreloads()
        {
            // One entry per distinct prefab, in the dictionary's enumeration order, which is not
            // guaranteed to be registration order.
            List<PreloadEntry> entries = new List<PreloadEntry>(preloads.Count);
            foreach (KeyValuePair<UnityEngine.GameObject, int> pair in preloads)
            {
                entries.Add(new PreloadEntry
                {
                    Prefab = pair.Key,
                    PreloadAmount = pair.Value
                });
            }

            return entries;
        }
    }

    /// <summary>
    /// Pairs a prefab with how many instances to preload; Serializable lets Unity store it in
    /// serialized fields.
    /// </summary>
    [System.Serializable]
    public struct PreloadEntry
    {
        public UnityEngine.GameObject Prefab;
        public int PreloadAmount;

        /// <summary>
        /// Factory that builds the same value as the object initializer in GeneratePreloads.
        /// </summary>
        public static PreloadEntry Create(UnityEngine.GameObject prefab, int preloadAmount)
        {
            return new PreloadEntry
            {
                Prefab = prefab,
                PreloadAmount = preloadAmount,
            };
        }
    }
}
