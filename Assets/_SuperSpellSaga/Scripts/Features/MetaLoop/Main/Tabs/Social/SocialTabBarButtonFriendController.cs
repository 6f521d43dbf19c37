/*
 * Supplies the friend-specific pieces of an online tab bar button: the friend states from
 * FriendService as the player list, LOOKING_FOR_FRIENDLYFIGHT as the challenge status, and the two
 * friend signals that trigger a UI refresh.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Services;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Chat.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Social
{
    public class SocialTabBarButtonFriendController : BaseOnlineTabBarButtonController
    {
        /// <summary>
        /// Status handed to the base controller; friends in this state count as offering a friendly
        /// fight.
        /// </summary>
        protected override EPlayerStatus RequiredChallengeStatus => EPlayerStatus.LOOKING_FOR_FRIENDLYFIGHT;

        protected override void RegisterAtSignals()
        {
            GlobalContext.GetSignal<FriendOnlineStatusChangedSignal>().AddListener(OnFriendStatusChanged);
            GlobalContext.GetSignal<FriendListChangedSignal>().AddListener(OnFriendListChanged);
        }

        /// <summary>
        /// Removes exactly the handlers added in RegisterAtSignals, so no listener stays attached
        /// to the global signals.
        /// </summary>
        protected override void UnregisterFromSignals()
        {
            GlobalContext.GetSignal<FriendOnlineStatusChangedSignal>().RemoveListener(OnFriendStatusChanged);
            GlobalContext.GetSignal<FriendListChangedSignal>().RemoveListener(OnFriendListChanged);
        }

        protected override IEnumerable<FriendOnlineStatusVo> GetPlayers()
        {
            return GlobalContext.GetService<FriendService>().GetFriendStates();
        }

        /// <summary>
        /// The changed status is ignored, and any change redraws the whole button from GetPlayers.
        /// </summary>
        private void OnFriendStatusChanged(FriendOnlineStatusVo staticChange)
        {
            UpdateUI();
        }

        private void OnFriendListChanged()
        {
            UpdateUI();
        }
    }
}
