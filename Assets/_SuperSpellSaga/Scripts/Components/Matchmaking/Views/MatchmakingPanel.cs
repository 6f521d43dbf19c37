/*
 * Matchmaking screen controller. It shows the local player's profile when it starts, and fires the
 * overlay animation trigger when matchmaking reports that the match started. The state listener is
 * added in Start and removed in OnDestroy, so it lives exactly as long as this object.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;

namespace Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Views
{
    public class MatchmakingPanel : MonoBehaviour
    {
        private const string OverlayTrigger = "ShowOverlay";

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private MatchmakingClientPanel localPlayerPanel;

        [SerializeField]
        private MatchmakingClientPanel opponentPlayerPanel;

        private void Start()
        {
            GlobalContext.GetSignal<MatchmakingStateUpdatedSignal>().AddListener(OnMatchStateUpdated);

            var localPlayerUser = GlobalContext.GetModel<IGameState>().User;
            // The local user is wrapped in a UserProfile so that the same panel type that renders
            // any IPlayerProfile can show it.
            var playerProfile = new UserProfile(localPlayerUser);

            localPlayerPanel.SetPlayer(playerProfile);
        }

        protected void OnDestroy()
        {
            GlobalContext.GetSignal<MatchmakingStateUpdatedSignal>().RemoveListener(OnMatchStateUpdated);
        }

        /// <summary>
        /// Every state other than MatchStarted is ignored. Each MatchStarted dispatch sets the
        /// trigger again.
        /// </summary>
        private void OnMatchStateUpdated(EMatchmakingStates state)
        {
            if (state == EMatchmakingStates.MatchStarted)
            {
                animator.SetTrigger(OverlayTrigger);
            }
        }
    }
}
