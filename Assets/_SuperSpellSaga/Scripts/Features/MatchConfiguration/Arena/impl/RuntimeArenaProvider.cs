/*
 * Arena provider that returns a path supplied at runtime, such as a path stored in a replay.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.impl
{
    using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.api;
    using UnityEngine;

    public class RuntimeArenaProvider : IArenaProvider
    {
        #region Fields

        /// <summary>
        /// Readonly, so the provider always returns the same path.
        /// </summary>
        private readonly string path;

        #endregion

        #region Constructor

        public RuntimeArenaProvider(string path)
        {
            this.path = path;
        }

        #endregion

        public string GetArenaAssetPath()
        {
            return this.path;
        }
    }
}
