/*
 * Arena provider asset that picks the arena belonging to the player's current map area.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.impl
{
    using _SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
    using GameUtilities.Communication.Registries.impl;
    using UnityEngine;

    [CreateAssetMenu(fileName = "AreaArenaProvider", menuName = "SuperSpellSaga/Arenas/Area Arena Provider")]
    public class AreaArenaProvider : AArenaProviderDefinition
    {
        #region Methods

        public override string GetArenaAssetPath()
        {
            var mapProgressService = GlobalContext.GetService<MapProgressService>();
            // The path is read on every call, so it follows the area MapProgressService reports at
            // that moment.
            return mapProgressService.GetCurrentArea().ArenaAssetPath;
        }

        #endregion
    }
}
