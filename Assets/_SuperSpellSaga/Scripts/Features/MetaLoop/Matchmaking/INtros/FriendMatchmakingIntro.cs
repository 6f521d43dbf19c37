/*
 * Intro for friend matches with two modes chosen by the setup's FriendTag. With no tag it is an
 * open friendly battle and shows whether any friend is looking for a friendly fight. With a tag it
 * shows that friend's name in the header and their current activity as the status. In both modes
 * it listens to friend online status changes from Setup until Dispose.
 */
using Assets._SuperSpellSaga.Scripts.Features.Chat.Models;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Services;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Chat.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking.INtros
{
    public class FriendMatchmakingIntro : MatchmakingIntro<FriendMatchmakingIntroSetup>
    {
        [SerializeField]
        private LocalizedTextComponent headerTxt;

        [SerializeField]
        private LocalizedTextComponent friendStatusTxt;

        private string friendTag;

        /// <summary>
        /// setup must be a FriendMatchmakingIntroSetup: the base class casts with as, and a null
        /// setup here throws when FriendTag is read.
        /// </summary>
        protected override void Setup(FriendMatchmakingIntroSetup setup)
        {
            base.Setup(setup);

            if (string.IsNullOrEmpty(setup.FriendTag))
            {
                // Stored as empty, not null, so OnFriendStatusChanged can tell the mode with
                // IsNullOrEmpty.
                friendTag = string.Empty;

                headerTxt.SetText(new LocalizedText("label_matchmaking_header_friendlyBattle"));
                UpdateFriendlyBattleStatus();
            }
            else
            {
                friendTag = setup.FriendTag;

                // GetFriend must find this tag among the user's friends, because its Name is read
                // directly.
                string friendName = GlobalContext.GetModel<IGameState>().User.GetFriend(friendTag).Name;
                headerTxt.SetText(new LocalizedText("label_matchmaking_header_friendMatch", friendName));

                FriendOnlineStatusVo status = GlobalContext.GetModel<IChatModel>().GetOnlineStatus(setup.FriendTag);
                // Passes the current status through the same handler the signal uses, so the
                // status text is filled before any change arrives.
                OnFriendStatusChanged(status);
            }

            GlobalContext.GetSignal<FriendOnlineStatusChangedSignal>().AddListener(OnFriendStatusChanged);
        }

        public override void Dispose()
        {
            base.Dispose();

            GlobalContext.GetSignal<FriendOnlineStatusChangedSignal>().RemoveListener(OnFriendStatusChanged);
        }

        private void UpdateFriendlyBattleStatus()
        {
            if (GlobalContext.GetService<FriendService>().GetFriendsWithStatus(Chat.Enums.EPlayerStatus.LOOKING_FOR_FRIENDLYFIGHT).Count > 0)
            {
                friendStatusTxt.SetText(new LocalizedText("label_matchmaking_challengesAvailable_friendMatch"));
            }
            else
            {
                friendStatusTxt.SetText(new LocalizedText("label_matchmaking_noChallenge_friendMatch"));
            }
        }

        private void OnFriendStatusChanged(FriendOnlineStatusVo status)
        {
            // In open mode a change from any friend can alter the count, so the status argument is
            // ignored and the count is taken again.
            if (string.IsNullOrEmpty(friendTag))
            {
                UpdateFriendlyBattleStatus();
            }
            else if (status.friendTag == friendTag)
            {
                string statusText = GlobalContext.GetService<FriendService>().GetActivityText(status, false).Localize();
                LocalizedText text = new LocalizedText("label_matchmaking_friendStatus", statusText);
                friendStatusTxt.SetText(text);
            }
        }
    }

    public class FriendMatchmakingIntroSetup : IMatchmakingIntroSetup
    {
        public string FriendTag { get; set; }
    }
}
