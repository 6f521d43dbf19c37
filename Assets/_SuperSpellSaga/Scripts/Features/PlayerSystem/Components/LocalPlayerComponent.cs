/*
 * Binds child player views to the local player, fetched from PlayerService when Start runs.
 */
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Models.impl;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Components
{
    public class LocalPlayerComponent : APlayerComponent
    {
        protected override SuperSpellPlayer GetPlayer()
        {
            // Can be null if the local player has not been added to the player model yet.
            return GlobalContext.GetService<PlayerService>().GetLocalPlayer();
        }
    }
}
