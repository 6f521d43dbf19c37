/*
 * Drives the clan tab of the main dialog. It wires the tab's buttons to dialogs, chat sending and
 * clan training, and keeps the banner, name, score, online count, animator state and tab badges in
 * step with the player's clan. InitializeWidget subscribes to clan, member and spell-point signals
 * and to the clan chat log's add and remove events, hands that log to the log widget, then draws
 * once; DestroyWidget removes those subscriptions. Most events funnel into UpdateUI or
 * UpdateBadge, which reread state from the global services on every call instead of caching it.
 * Battle-request messages from other members that are added to or removed from the log show or
 * cancel an in-game challenge notification.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.EventLog;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Social.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Handlers;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main
{
    public class ClanTabPanel : MainDialogTabPanel
    {
        /// <summary>
        /// Animator parameter ids are hashed once from their names, so UpdateUI can set the bools
        /// without hashing the strings again on every call.
        /// </summary>
        private static class AnimationParams
        {
            public static int bool_hasClan = Animator.StringToHash("HasClan");
            public static int bool_clanFight = Animator.StringToHash("ClanFight");
            public static int bool_locked = Animator.StringToHash("Locked");
        }

        /// <summary>
        /// Inspector-serialized group for the overlay used when the player has no clan. Its create
        /// and search buttons open the same dialogs as the panel's own create and search buttons.
        /// </summary>
        [Serializable]
        private class NoClanOverlay
        {
            public Button SearchButton;
            public Button CreateButton;
            public RandomClanBannerIconAnimator IconAnimator;
        }

        [SerializeField] private Button clanSearchButton;
        [SerializeField] private Button clanCreateButton;
        [SerializeField] private Button clanDetailsButton;
        [SerializeField] private Button sendMessageButton;
        [SerializeField] private Button sendEmoteButton;
        [SerializeField] private Button clanTrainingButton;
        [SerializeField] private Button clanTrainingLeaveButton;
        [SerializeField] private ClanIconWidget clanBannerWidget;
        [SerializeField] private ClanLogWidget clanLogWidget;
        [SerializeField] private LocalizedTextComponent clanNameTxt;
        [SerializeField] private LocalizedTextComponent onlineCountTxt;
        [SerializeField] private LocalizedTextComponent clanScoreTxt;
        [SerializeField] private Animator animator;
        [SerializeField] private NoClanOverlay noClanOverlay;

        public override EMainDialogTabs TabType => EMainDialogTabs.Clan;
        public override BanderoleContext Banderole => null;
        public override CurrencyBarContext CurrencyBar => null;

        /// <summary>
        /// Registers every listener first and runs UpdateUI last, so the first draw already sees
        /// the chat log assigned to the widget. The overlay's icon animator starts disabled and is
        /// enabled only while the tab is visible.
        /// </summary>
        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            clanSearchButton.onClick.AddListener(OnShowClanSearch);
            clanCreateButton.onClick.AddListener(OnShowClanModify);
            clanDetailsButton.onClick.AddListener(OnShowClanDetails);
            sendMessageButton.onClick.AddListener(OnSendMessage);
            sendEmoteButton.onClick.AddListener(OnSendEmote);
            clanTrainingButton.onClick.AddListener(OnClanTraining);
            clanTrainingLeaveButton.onClick.AddListener(OnClanTrainingLeave);

            // Any change in the log widget's notification count recomputes the tab badges.
            clanLogWidget.OnNotificationCountChanged += UpdateBadge;

            noClanOverlay.CreateButton.onClick.AddListener(OnShowClanModify);
            noClanOverlay.SearchButton.onClick.AddListener(OnShowClanSearch);
            noClanOverlay.IconAnimator.enabled = false;

            clanLogWidget.JumpToNewest = true;

            GlobalContext.GetSignal<ClanLeftSignal>().AddListener(OnClanLeft);
            GlobalContext.GetSignal<ClanUpdatedSignal>().AddListener(OnClanUpdated);
            GlobalContext.GetSignal<ClanJoinedSignal>().AddListener(OnClanJoined);
            GlobalContext.GetSignal<ClanMemberStatusUpdatedSignal>().AddListener(OnMemberUpdated);
            GlobalContext.GetSignal<SpellPointRequestCollectedSignal>().AddListener(OnSpellRequestCollected);
            GlobalContext.GetSignal<SpellPointRequestFinishedSignal>().AddListener(OnSpellRequestFinished);
            GlobalContext.GetService<ClanChatService>().ClanLog.MessageAddedEvent += OnMessageAdded;
            GlobalContext.GetService<ClanChatService>().ClanLog.MessageRemovedEvent += OnMessageRemoved;
            // The widget is given the chat service's log object itself; the added and removed
            // handlers above act only on battle requests.
            clanLogWidget.SetLog(GlobalContext.GetService<ClanChatService>().ClanLog);

            UpdateUI();
        }

        /// <summary>
        /// Removes the listeners added in InitializeWidget, so global signals and the shared chat
        /// log stop calling into this panel once it is destroyed.
        /// </summary>
        protected override void DestroyWidget()
        {
            base.DestroyWidget();
            clanSearchButton.onClick.RemoveListener(OnShowClanSearch);
            clanCreateButton.onClick.RemoveListener(OnShowClanModify);
            clanDetailsButton.onClick.RemoveListener(OnShowClanDetails);
            sendMessageButton.onClick.RemoveListener(OnSendMessage);
            clanTrainingButton.onClick.RemoveListener(OnClanTraining);
            clanTrainingLeaveButton.onClick.RemoveListener(OnClanTrainingLeave);

            clanLogWidget.OnNotificationCountChanged -= UpdateBadge;

            GlobalContext.GetSignal<ClanUpdatedSignal>().RemoveListener(OnClanUpdated);
            GlobalContext.GetSignal<ClanLeftSignal>().RemoveListener(OnClanLeft);
            GlobalContext.GetSignal<ClanJoinedSignal>().RemoveListener(OnClanJoined);
            GlobalContext.GetSignal<ClanMemberStatusUpdatedSignal>().RemoveListener(OnMemberUpdated);
            GlobalContext.GetSignal<SpellPointRequestCollectedSignal>().RemoveListener(OnSpellRequestCollected);
            GlobalContext.GetSignal<SpellPointRequestFinishedSignal>().RemoveListener(OnSpellRequestFinished);
            GlobalContext.GetService<ClanChatService>().ClanLog.MessageAddedEvent -= OnMessageAdded;
            GlobalContext.GetService<ClanChatService>().ClanLog.MessageRemovedEvent -= OnMessageRemoved;
        }

        /// <summary>
        /// Redraws each time the tab is shown, then resumes the overlay icon animation and the log
        /// widget that OnBecomeInvisible pauses.
        /// </summary>
        protected override void OnBecomeVisible()
        {
            base.OnBecomeVisible();

            UpdateUI();
            noClanOverlay.IconAnimator.enabled = true;
            clanLogWidget.SetVisible(true);
        }

        protected override void OnBecomeInvisible()
        {
            base.OnBecomeInvisible();

            noClanOverlay.IconAnimator.enabled = false;
            clanLogWidget.SetVisible(false);
        }

        /// <summary>
        /// Badges need the tab bar button, so they are refreshed right after that button is set up.
        /// </summary>
        protected override void SetupTabBarButton(TabBarButton button)
        {
            base.SetupTabBarButton(button);
            UpdateBadge();
        }

        /// <summary>
        /// The collect badge count can only be 0 or 1, because a single check is its only
        /// increment, and the badge shows only when the count is positive. The news badge shows
        /// only while the tab is hidden and the log widget reports new messages. The tab bar button
        /// must be a BadgeTabBarButton, or the cast throws.
        /// </summary>
        private void UpdateBadge()
        {
            var controller = ((BadgeTabBarButton)TabBarButton).BadgeController;

            int collectCount = 0;
            SpellSharingService spellSharingService = GlobalContext.GetService<SpellSharingService>();
            if (spellSharingService.CanCollectRequest())
            {
                collectCount++;
            }

            controller.CollectBadge.SetText(new LocalizedNumber(collectCount));
            controller.CollectBadge.SetVisible(collectCount > 0);
            controller.NewsBadget.SetVisible(!IsVisible && clanLogWidget.NewMessageCounter > 0);

            // The log widget receives the same count, for example 1 when a request can be
            // collected.
            clanLogWidget.CollectableRequests = collectCount;
        }

        /// <summary>
        /// Sends a chat text only when the player is a clan member and the internet is reachable;
        /// otherwise the tap returns without opening the keyboard.
        /// </summary>
        private void OnSendMessage()
        {
            if (!GlobalContext.GetService<ClanService>().IsClanMember())
            {
                return;
            }

            if (!GlobalContext.GetService<NetworkService>()
                              .InternetReachable(true, false))
            {
                return;
            }

            GlobalContext.GetService<InputService>()
                         .GetKeyboardInput(
                             (success, input) =>
                             {
                                 if (success)
                                 {
                                     // Unsupported characters are stripped before the empty check,
                                     // so input made only of such characters sends nothing.
                                     input = GlobalContext.GetService<LocalizationService>().RemoveUnsupportedChars(input);
                                     if (!string.IsNullOrEmpty(input))
                                     {
                                         // The message carries the local player's clan member
                                         // level along with the text.
                                         TextClanLogMessage clanLogMessage = new TextClanLogMessage(GlobalContext.GetService<ClanService>().GetPlayerClanMember().Level, input);
                                         GlobalContext.GetService<ClanChatService>().SendMessage(clanLogMessage);
                                     }
                                 }
                             },
                             "",
                             TouchScreenKeyboardType.Default,
                             charLimit: 200,
                             multiline: false);
        }

        /// <summary>
        /// Opens the emote picker. The chosen emote arrives in OnEmoteSelected, which sends it as a
        /// chat message.
        /// </summary>
        private void OnSendEmote()
        {
            var context = new Clans.Widgets.ClanLogEmoteSelectionDialog.Context();
            context.SelectionCallback = OnEmoteSelected;
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<ClanLogEmoteSelectionDialog>(context);
        }

        /// <summary>
        /// Shows the online member count plus one against the clan's member total. For example, 3
        /// online in a 20-member clan displays 4 and 20; with no clan the total is 0.
        /// </summary>
        private void UpdateOnlineCount()
        {
            var chatService = GlobalContext.GetService<ClanChatService>();
            var clanService = GlobalContext.GetService<ClanService>();
            var clan = clanService.GetPlayerClan();

            ILocalizedText players = new LocalizedNumber(chatService.GetOnlineMemberCount() + 1);
            ILocalizedText maxPlayers = new LocalizedNumber(clan != null ? clan.MemberStorage.MemberCount : 0);

            ILocalizedText count = new LocalizedText("label_onlineCount_clanTabPanel", players, maxPlayers);
            onlineCountTxt.SetText(count);
        }

        private void OnClanTraining()
        {
            GlobalContext.GetService<ClanService>().StartClanTraining(null);
        }

        private void OnClanTrainingLeave()
        {
        }

        /// <summary>
        /// A member status change affects only the online count, so nothing else is redrawn.
        /// </summary>
        private void OnMemberUpdated(ClanMember member)
        {
            UpdateOnlineCount();
        }

        private void OnShowClanSearch()
        {
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<ClanSearchDialog>();
        }

        /// <summary>
        /// Passes the player's current clan to the modify dialog; this is null when there is no
        /// clan. The create buttons use this same handler.
        /// </summary>
        private void OnShowClanModify()
        {
            var context = new Clans.DialogContexts.ClanModifyDialogContext { Clan = GlobalContext.GetService<ClanService>().GetPlayerClan() };
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<ClanModifyDialog>(context);
            UpdateUI();
        }

        /// <summary>
        /// Reads the tag of the player's clan, so it relies on the player having one. OnClanJoined
        /// and OnClanLeft switch this button's interactable state to match.
        /// </summary>
        private void OnShowClanDetails()
        {
            GlobalContext.GetSignal<ShowClanDetailsSignal>()
                         .Dispatch(GlobalContext.GetService<ClanService>().GetPlayerClan().Tag);
        }

        /// <summary>
        /// Rereads clan state from ClanService and sets the Locked, HasClan and ClanFight bools on
        /// the animator. Banner, name and score are written only when a clan exists, so after
        /// leaving a clan those fields keep their last values.
        /// </summary>
        private void UpdateUI()
        {
            var clanService = GlobalContext.GetService<ClanService>();
            var clan = clanService.GetPlayerClan();
            bool locked = !clanService.IsClanFeatureUnlocked();
            bool hasClan = clanService.IsClanMember();
            bool clanFight = false;

            animator.SetBool(AnimationParams.bool_locked, locked);
            animator.SetBool(AnimationParams.bool_hasClan, hasClan);
            animator.SetBool(AnimationParams.bool_clanFight, clanFight);
            // Steps the animator by a negligible time so the new parameter values are evaluated
            // now, not on its next regular update.
            animator.Update(float.Epsilon);

            if (clan != null)
            {
                clanBannerWidget.SetIcon(clan.Icon);
                clanNameTxt.SetText(new FixedLocalizedText(clan.Name));
                clanScoreTxt.SetText(new LocalizedNumber(clan.Score));
            }

            UpdateOnlineCount();
            UpdateBadge();

            // Announces that the log scroller's entries changed once the clan state has been
            // redrawn.
            GlobalContext.GetSignal<DynamicListEntriesChangedSignal>().Dispatch(clanLogWidget.Scroller);
        }

        private void OnClanUpdated()
        {
            UpdateUI();
        }

        /// <summary>
        /// JumpToNewest is set again so the log moves to its newest entry. The current UTC time is
        /// saved as the last read date after the redraw.
        /// </summary>
        private void OnClanJoined(Clan clan)
        {
            clanDetailsButton.interactable = true;
            clanLogWidget.JumpToNewest = true;
            UpdateUI();
            clanLogWidget.SaveLastReadDate(DateTime.UtcNow);
        }

        private void OnClanLeft(Clan clan)
        {
            clanDetailsButton.interactable = false;
            clanLogWidget.JumpToNewest = true;
            UpdateUI();
        }

        private void OnSpellRequestCollected(SpellVO spell, Reward collectedRewards)
        {
            UpdateBadge();
        }

        /// <summary>
        /// Only the local player's finished requests refresh the collect badge.
        /// </summary>
        private void OnSpellRequestFinished(ClanMember clanMember)
        {
            if (clanMember.IsLocalPlayer)
            {
                UpdateBadge();
            }
        }

        /// <summary>
        /// The emote message carries the emote definition id as an int.
        /// </summary>
        private void OnEmoteSelected(Emote emote)
        {
            EmoteClanLogMessage msg = new EmoteClanLogMessage((int)emote.Definition.Id);
            GlobalContext.GetService<ClanChatService>().SendMessage(msg);
        }

        private void OnMessageRemoved(ClanLogMessage msg)
        {
            if (msg.MessageType == EClanLogTypes.BattleRequest)
            {
                UpdateClanFightNotification(msg.GetMessage<BattleRequestClanLogMessage>(), true);
            }
        }

        /// <summary>
        /// Only battle-request messages matter: added ones show a challenge notification, and
        /// removed ones cancel it.
        /// </summary>
        private void OnMessageAdded(ClanLogMessage msg, bool sortingChanged)
        {
            if (msg.MessageType == EClanLogTypes.BattleRequest)
            {
                UpdateClanFightNotification(msg.GetMessage<BattleRequestClanLogMessage>(), false);
            }
        }

        /// <summary>
        /// Skips missing payloads and the local player's own requests.
        /// </summary>
        private void UpdateClanFightNotification(BattleRequestClanLogMessage msg, bool remove)
        {
            if (msg == null || msg.ClanMember.IsLocalPlayer)
            {
                return;
            }

            LocalizedText title = new LocalizedText("label_notification_challenge_message_clan");

            if (remove)
            {
                // The cancel id is the hash code of the localized title text. That text is the
                // same for every battle request, so any removal dispatches the same id.
                int id = title.Localize().GetHashCode();
                GlobalContext.GetSignal<CancelIngameNotificationSignal>().Dispatch(id);
            }
            else
            {
                // The title here comes from the same text key the removal branch hashes. Accepting
                // the notification calls OnAcceptChallenge.
                var context = new IngameNotificationContext(title,
                                                            new LocalizedText("label_notification_challenge_clan"),
                                                            new LocalizedText("label_normal_fight"),
                                                            ENotificationType.Challenge,
                                                            OnAcceptChallenge,
                                                            null,
                                                            msg.ClanMember);
                GlobalContext.GetSignal<ShowIngameNotificationSignal>().Dispatch(context);
            }
        }

        /// <summary>
        /// Accepting a challenge starts clan training the same way the training button does,
        /// passing null.
        /// </summary>
        private void OnAcceptChallenge(IngameNotification notification)
        {
            GlobalContext.GetService<ClanService>().StartClanTraining(null);
        }
    }
}
