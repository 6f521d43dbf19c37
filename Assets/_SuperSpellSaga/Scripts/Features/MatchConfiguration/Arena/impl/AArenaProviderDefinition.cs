/*
 * Base asset type for arena providers that are created as ScriptableObjects and supply an arena
 * asset path.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.impl
{
    using _SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.api;
    using UnityEngine;

    public abstract class AArenaProviderDefinition : ScriptableObject, IArenaProvider
    {
        public abstract string GetArenaAssetPath();
    }
}
