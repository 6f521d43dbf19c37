/*
 * Drives a tab bar button's online indicator from a set of player statuses that a subclass
 * supplies. Start registers the subclass's refresh signals and draws once, and OnDestroy
 * unregisters them. UpdateUI counts the players that are not offline and checks whether any of
 * them is in the subclass's challenge status. It writes the count into a localized label, which is
 * hidden at zero, and pushes both the count and the challenge flag into the Animator.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.VOs;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers
{
    public abstract class
        BaseOnlineTabBarButtonController : MonoBehaviour
    {
        [SerializeField] private Animator animator;
        [SerializeField] private LocalizedTextComponent onlineFriendCountTxt;
        
        /// <summary>
        /// Status a non-offline player must have for the ChallengedByFriend animator flag to be
        /// set.
        /// </summary>
        protected abstract EPlayerStatus RequiredChallengeStatus { get; }

        protected abstract void RegisterAtSignals();
        protected abstract void UnregisterFromSignals();
        
        /// <summary>
        /// Enumerated once per UpdateUI; an empty sequence yields a count of 0 and no challenge.
        /// </summary>
        protected abstract IEnumerable<FriendOnlineStatusVo> GetPlayers();
        
        private void Start()
        {
            RegisterAtSignals();
            UpdateUI();
        }

        protected void OnDestroy()
        {
            UnregisterFromSignals();
        }

        [ExposeToEditor]
        protected void UpdateUI()
        {
            var friendTag = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGameState>()
                .User.FriendObject.Tag;
            var wasOnline = 0;
            var challenged = false;
            foreach (var friend in GetPlayers())
            {
                if (friend.status != EPlayerStatus.OFFLINE)
                {
                    wasOnline++;
                    if (friend.status == RequiredChallengeStatus)
                    {
                        // A challenge counts only when the message is null or empty or equals the
                        // local user's friend tag; a message holding some other tag is ignored.
                        if (string.IsNullOrEmpty(friend.statusMessage) || friend.statusMessage == friendTag)
                            challenged = true;
                    }
                }
            }

            // At zero the label is hidden, but the text and the animator still receive 0.
            onlineFriendCountTxt.gameObject.SetActive(wasOnline > 0);
            onlineFriendCountTxt.SetText(new LocalizedNumber(wasOnline));
            animator.SetInteger(AnimatorParameters.OnlineFriendCount, wasOnline);   
            animator.SetBool(AnimatorParameters.ChallengedByFriend, challenged);   
        }
        
        /// <summary>
        /// Parameter hashes are computed once, so each update skips the string-to-hash step.
        /// </summary>
        private static class AnimatorParameters
        {
            public static readonly int ChallengedByFriend = Animator.StringToHash("ChallengedByFriend");
            public static readonly int OnlineFriendCount = Animator.StringToHash("OnlineFriendCount");
        }
    }
}
