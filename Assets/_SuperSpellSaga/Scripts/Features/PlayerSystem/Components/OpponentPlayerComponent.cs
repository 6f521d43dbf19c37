/*
 * Binds child player views to the first non-local player in the player model.
 */
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Models.impl;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Components
{
    public class OpponentPlayerComponent : APlayerComponent
    {
        protected override SuperSpellPlayer GetPlayer()
        {
            // Null when no non-local player has been added before Start runs.
            return GlobalContext.GetService<PlayerService>().GetOpponentOfLocalPlayer();
        }
    }
}
