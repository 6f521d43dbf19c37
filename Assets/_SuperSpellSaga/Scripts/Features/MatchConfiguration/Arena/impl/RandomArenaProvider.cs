/*
 * Arena provider asset that picks one path at random from a configured list each time it is asked.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.impl
{
    using System.Collections.Generic;
    using _SuperSpellSaga.Scripts.Features.Core.Services;
    using GameUtilities.Communication.Registries.impl;
    using UnityEngine;

    [CreateAssetMenu(fileName = "RandomArenaProvider", menuName = "SuperSpellSaga/Arenas/Random Arena Provider")]
    public class RandomArenaProvider : AArenaProviderDefinition
    {
        #region Fields

        /// <summary>
        /// FormerlySerializedAs keeps list data that was serialized under the name "arenaPrefabs".
        /// </summary>
        [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("arenaPrefabs")]
        private List<string> assetPaths;

        #endregion

        #region Methods
        public override string GetArenaAssetPath()
        {
            // The shared RandomGenerator service makes the choice, so every call can return a
            // different arena.
            return GlobalContext.GetService<RandomGenerator>().GetRandom(this.assetPaths);
        }
        #endregion
    }
}
