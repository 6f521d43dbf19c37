/*
 * Base for player-bound objects: on Start it asks the subclass for a player and hands it to every
 * IPlayerView beneath it.
 */
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Components
{
    public abstract class APlayerComponent : MonoBehaviour
    {
        private void Start()
        {
            ApplyPlayerToComponents();
        }

        private void ApplyPlayerToComponents()
        {
            SuperSpellPlayer player = this.GetPlayer();
            // Passing true includes inactive children, so views that are disabled at Start still
            // receive the player.
            IPlayerView[] views = GetComponentsInChildren<IPlayerView>(true);
            foreach (IPlayerView playerItem in views)
            {
                playerItem.SetPlayer(player);
            }
        }

        protected abstract SuperSpellPlayer GetPlayer();
    }
}
