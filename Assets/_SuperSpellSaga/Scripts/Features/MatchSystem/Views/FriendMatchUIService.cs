/*
 * Shows a localized toast naming the player whenever PlayerDisconnectedSignal fires, subscribing
 * in Awake and unsubscribing in OnDestroy so that a destroyed component receives no more calls. A
 * context-menu entry dispatches the same signal for the local player's opponent, so the toast can
 * be tried in the editor.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Game.Match.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Views
{
    public class FriendMatchUIService : MonoBehaviour
    {
        /// <summary>
        /// ContextMenu makes this callable from the component's inspector menu, and because it
        /// dispatches the real signal, every listener reacts and not only this toast.
        /// </summary>
        [ContextMenu("Test Player Disconnect")]
        private void TestPlayerDisconnect()
        {
            var opponent = GlobalContext.GetService<PlayerService>().GetOpponentOfLocalPlayer();
            GlobalContext.GetSignal<PlayerDisconnectedSignal>().Dispatch(opponent);
        }

        private void Awake()
        {
            GlobalContext.GetSignal<PlayerDisconnectedSignal>().AddListener(OnPlayerDisconnectedFromMatch);
        }

        protected void OnDestroy()
        {
            GlobalContext.GetSignal<PlayerDisconnectedSignal>().RemoveListener(OnPlayerDisconnectedFromMatch);
        }

        private void OnPlayerDisconnectedFromMatch(SuperSpellPlayer player)
        {
            // The player's name is the single format argument passed with the localization key.
            var toast = new ToastVO(new LocalizedText("label_playerLeft_friendMatch", new object[] { player.PlayerProfile.PlayerName }));
            GlobalContext.GetSignal<ShowToastSignal>().Dispatch(toast);
        }
    }
}
