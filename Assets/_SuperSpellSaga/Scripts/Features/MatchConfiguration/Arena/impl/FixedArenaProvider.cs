/*
 * Arena provider asset that always returns one configured arena asset path.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.impl
{
    using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.api;
    using UnityEngine;

    [CreateAssetMenu(fileName = "FixedArenaProvider", menuName = "SuperSpellSaga/Arenas/Fixed Arena Provider")]
    public class FixedArenaProvider : AArenaProviderDefinition
    {

        #region Fields

        /// <summary>
        /// Set in the inspector, or directly by Create.
        /// </summary>
        [SerializeField]
        private string assetPath;

        #endregion

        #region Methods
        /// <summary>
        /// Builds a provider in code and sets the path directly instead of loading it from
        /// serialized data.
        /// </summary>
        public static FixedArenaProvider Create(string path)
        {
            return new FixedArenaProvider()
            {
                assetPath = path
            };
        }
        public override string GetArenaAssetPath()
        {
            return this.assetPath;
        }

        #endregion
    }
}
