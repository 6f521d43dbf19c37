/*
 * Arena provider for code that returns the path given to its constructor without changing it.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.impl
{

    public class PathArenaProvider : IArenaProvider
    {
        #region Fields

        /// <summary>
        /// Fixed at construction and never reassigned.
        /// </summary>
        private readonly string arenaDefinitionpath;

        #endregion

        #region Constructor

        public PathArenaProvider(string arenaDefinitionpath)
        {
            this.arenaDefinitionpath = arenaDefinitionpath;
        }

        #endregion

        public string GetArenaAssetPath()
        {
            return arenaDefinitionpath;
        }
    }
}
