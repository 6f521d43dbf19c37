/*
 * Social tab of the main dialog. It shows how many friends are online, sets the news and collect
 * badges from notification counts and the friend bonus state, and opens the hall of fame,
 * leaderboard, friends and matchmaking dialogs. InitializeWidget attaches button handlers and
 * global signal listeners, and DestroyWidget removes the same set. Friend status changes drive
 * both the online count and in-game challenge notifications. Accepting a challenge opens friend
 * matchmaking aimed at the friend stored in the notification data.
 */
using _SuperSpellSaga.Scripts.Features.MetaLoop.Social.Dialogs;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Services;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Chat.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking.INtros;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.Features.Notifications;
using Assets._SuperSpellSaga.Scripts.Features.Notifications.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Social.Services;
using Assets._SuperSpellSaga.Scripts.Features.Social.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets.Source.Prefabed;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.UI;
using LogManager = Galbezo.Scripts.Logger.LogManager;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs
{
    public class SocialTabPanel : MainDialogTabPanel
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SocialTabPanel));

        [PrefabLink] [SerializeField] private Button inviteFriendsButton;
        [SerializeField] private LocalizedTextComponent onlineCountText;
        [SerializeField] private GameObject noFriendsOverlay;
        [SerializeField] private Button hallOfFameButton;
        [SerializeField] private Button leaderboardButton;
        [SerializeField] private Button friendsButton;

        [SerializeField] private NotificationBadgeController friendsBadgeController;
        [SerializeField] private NotificationBadgeController ktPlayBadgeController = null;

        public override EMainDialogTabs TabType => EMainDialogTabs.Social;
        /// <summary>
        /// Created lazily on first access and reused afterwards.
        /// </summary>
        public override BanderoleContext Banderole => banderole ?? (banderole = new BanderoleContext("label_banderole_social"));

        protected override void InitializeWidget()
        {
            // The base setup runs before the listeners are attached.
            base.InitializeWidget();

            hallOfFameButton.onClick.AddListener(OnAccessHallOfFame);
            leaderboardButton.onClick.AddListener(OnAccessLeaderboard);
            friendsButton.onClick.AddListener(OnAccessFriends);
            inviteFriendsButton.onClick.AddListener(OnInviteFriends);
            int onlineFriendCount =  GlobalContext.GetService<FriendService>().GetOnlineFriendCount();
            onlineCountText.SetText(new LocalizedNumber(onlineFriendCount));

            // Each listener added here has a matching RemoveListener in DestroyWidget, so a
            // destroyed panel is not called by the global signals.
            GlobalContext.GetSignal<FriendOnlineStatusChangedSignal>().AddListener(OnFriendStatusChanged);
            GlobalContext.GetSignal<NotificationsUpdatedSignal>().AddListener(OnNotificationsUpdated);
            GlobalContext.GetSignal<FriendBonusCollectableSignal>().AddListener(UpdateBadge);
            GlobalContext.GetSignal<FriendBonusCollectedSignal>().AddListener(OnFriendBonusCollected);
            GlobalContext.GetSignal<FriendListChangedSignal>().AddListener(HandleOnlineCount);

            HandleOnlineCount();
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();

            hallOfFameButton.onClick.RemoveListener(OnAccessHallOfFame);
            leaderboardButton.onClick.RemoveListener(OnAccessLeaderboard);
            friendsButton.onClick.RemoveListener(OnAccessFriends);
            inviteFriendsButton.onClick.RemoveListener(OnInviteFriends);

            GlobalContext.GetSignal<FriendOnlineStatusChangedSignal>().RemoveListener(OnFriendStatusChanged);
            GlobalContext.GetSignal<NotificationsUpdatedSignal>().RemoveListener(OnNotificationsUpdated);
            GlobalContext.GetSignal<FriendBonusCollectableSignal>().RemoveListener(UpdateBadge);
            GlobalContext.GetSignal<FriendBonusCollectedSignal>().RemoveListener(OnFriendBonusCollected);
            GlobalContext.GetSignal<FriendListChangedSignal>().RemoveListener(HandleOnlineCount);
        }

        /// <summary>
        /// Refreshes the badges and the online count once the base has set up the tab button.
        /// </summary>
        protected override void SetupTabBarButton(TabBarButton button)
        {
            base.SetupTabBarButton(button);

            UpdateBadge();
            HandleOnlineCount();
        }

        /// <summary>
        /// Casts TabBarButton to BadgeTabBarButton, so the tab must use that button type. Three
        /// badges are set: the separate KT_PLAY_NOTIFY badge, the tab's news badge from the
        /// GROUPED_NOTIFY count, and the collect badge on both the friends controller and the tab.
        /// </summary>
        private void UpdateBadge()
        {
            NotificationService ntfyService = GlobalContext.GetService<NotificationService>();
            NotificationBadgeController badgeController = ((BadgeTabBarButton) TabBarButton).BadgeController;
                
            int count = ntfyService.GetNotificationCountOfEvent((int) ENotificationTypes.KT_PLAY_NOTIFY);
            ktPlayBadgeController.NewsBadget.SetVisible(count > 0);
            
            int groupId = (int) ENotificationTypes.GROUPED_NOTIFY;
            int numNews = ntfyService.GetNotificationCountOfEvent(groupId);
            badgeController.NewsBadget.SetVisible(numNews > 0);

            FriendBonusService rewardService = GlobalContext.GetService<FriendBonusService>();
            // Only the Collectable bonus state shows the collect badges, and their number is
            // always 1.
            bool canClaim = rewardService.GetBonusState() == EFriendBonusStates.Collectable;
            friendsBadgeController.CollectBadge.SetVisible(canClaim);
            friendsBadgeController.CollectBadge.SetText(new LocalizedNumber(1));
            badgeController.CollectBadge.SetVisible(canClaim);
            badgeController.CollectBadge.SetText(new LocalizedNumber(1));
        }

        /// <summary>
        /// Every status change first refreshes the online count. It then shows or cancels a
        /// challenge notification, but only for a friend in the friend list who is not the local
        /// player.
        /// </summary>
        private void OnFriendStatusChanged(FriendOnlineStatusVo friendStatus)
        {
            HandleOnlineCount();

            var friendsProxy = GlobalContext.GetModel<IGameState>().User.Friends;
            Friend ownFriendObject = GlobalContext.GetModel<IGameState>().User.FriendObject;
            
            Friend friend = friendsProxy.Value.Find(x => x.Tag == friendStatus.friendTag);

            if (friend == null || friend.Tag == ownFriendObject.Tag)
            {
                return;
            }
            
            if (friendStatus.status == EPlayerStatus.LOOKING_FOR_FRIENDLYFIGHT)
            {
                // A status message equal to the local player's tag marks a challenge aimed at this
                // player, and a null message marks an open friendly fight. Any other message shows
                // no notification.
                var isMyChallenge = friendStatus.statusMessage == ownFriendObject.Tag;
                var stringToLocalize = isMyChallenge ? "label_notification_challenge_message" : friendStatus.statusMessage == null ? 
                        "label_notification_friendlyFight_message" : null;

                if (friendStatus.statusMessage == ownFriendObject.Tag || friendStatus.statusMessage == null)
                {
                    // The friend is passed as notification data so that OnAcceptPvPChallenge can
                    // read the friend's tag back.
                    var context = new IngameNotificationContext(
                        new LocalizedText(stringToLocalize, friend.Name),
                        new LocalizedText("label_notification_challenge"),
                        new LocalizedText("label_normal_fight"),
                        ENotificationType.Challenge, OnAcceptPvPChallenge, data: new object[] {friend});
                    GlobalContext.GetSignal<ShowIngameNotificationSignal>().Dispatch(context);
                }
            }
            else if (friendStatus.oldStatus == EPlayerStatus.LOOKING_FOR_FRIENDLYFIGHT &&
                     friendStatus.status != EPlayerStatus.LOOKING_FOR_FRIENDLYFIGHT)
            {
                // Rebuilds both possible message texts from the same keys and friend name used
                // when showing. Cancel is dispatched for each text's hash because it is not known
                // which of the two was shown.
                int isMyChallengeMessage = new LocalizedText("label_notification_challenge_message", friend.Name).Localize().GetHashCode();
                int friendlyMatchMessage = new LocalizedText("label_notification_friendlyFight_message", friend.Name).Localize().GetHashCode();
                GlobalContext.GetSignal<CancelIngameNotificationSignal>().Dispatch(isMyChallengeMessage);
                GlobalContext.GetSignal<CancelIngameNotificationSignal>().Dispatch(friendlyMatchMessage);
            }
        }

        /// <summary>
        /// The no-friends overlay appears only when zero friends are online.
        /// </summary>
        private void HandleOnlineCount()
        {
           int onlineFriends =  GlobalContext.GetService<FriendService>().GetOnlineFriendCount();
           onlineCountText.SetText(new LocalizedNumber(onlineFriends));
           noFriendsOverlay.SetActive(onlineFriends == 0);
        }
        
        private void OnInviteFriends()
        {
            GlobalContext.GetService<SharingService>().ShareFriendInvitation();
        }
        
        private void OnAcceptPvPChallenge(IngameNotification notification)
        {
            // Returns without action unless the first data element is a Friend.
            if (notification.Data.Length == 0 || !(notification.Data[0] is Friend)) return;
            
            Friend friend = (Friend) notification.Data[0];

            // The friend's tag goes into both the intro setup and the target users of a
            // FriendMatch game mode context.
            var setup = new FriendMatchmakingIntroSetup {FriendTag = friend.Tag};

            var context = new MatchmakingDialogContext(GlobalContext.GetModel<GameDatabaseModel>().Database.GameModeDatabase.GetGameMode(EMatchTypes.FriendMatch))
                {CustomIntroSetup = setup};
            
            context.TargetUsers.Add(((Friend) notification.Data[0]).Tag);
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<DefaultMatchmakingDialog>(context);
        }
        
        protected override void OnBecomeFocused()
        {
            base.OnBecomeFocused();
            HandleOnlineCount();
            // Removes the grouped notifications, whose count drives the tab's news badge in
            // UpdateBadge.
            GlobalContext.GetService<NotificationService>().RemoveNotificationsOfEvent((int) ENotificationTypes.GROUPED_NOTIFY);
        }

        private void OnNotificationsUpdated()
        {
            UpdateBadge();
        }

        /// <summary>
        /// The collected reward is ignored; only the badge state is refreshed.
        /// </summary>
        private void OnFriendBonusCollected(Reward reward)
        {
            UpdateBadge();
        }

        /// <summary>
        /// Each access button opens its dialog through the global OpenDialogSignal.
        /// </summary>
        private void OnAccessHallOfFame()
        {
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<HallOfFameDialog>();
        }
        
        private void OnAccessLeaderboard()
        {
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<LeaderboardDialog>();
        }

        private void OnAccessFriends()
        {
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<FriendsDialog>();
        }
    }
}
