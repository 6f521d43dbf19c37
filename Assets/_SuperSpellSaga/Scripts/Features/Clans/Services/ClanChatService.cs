/*
 * Keeps the local player connected to clan chat and turns clan membership changes into chat
 * messages, log events and popups. The constructor builds one ClanLog and hands it to both the
 * chat handler and the spell point request observer, then subscribes to global signals for player
 * load, joining, leaving, being kicked and clan updates. Join and leave handlers connect or
 * disconnect the chat handler, and the leave handler also clears the log. A boolean in local
 * storage records the last known membership. On load, a player with no clan whose stored flag is
 * still true is treated as kicked while away.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MenuActions;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Galbezo.Scripts.Logger;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using GameUtilities.Persistence.api;
using GameUtilities.Communication.Pipeline.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Services
{
    /// <summary>
    /// Handles receiving and sending clan updates and chat messages.
    /// Also responsible for generating texts for clan log events.
    /// </summary>
    public class ClanChatService : IService
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ClanChatService));
        /// <summary>
        /// Local storage key for the last known membership state. UpdateClanFlag writes it and
        /// OnPlayerLoaded reads it to detect a kick that happened while the player was offline.
        /// </summary>
        private const string flagKey = "isClanMember";
        /// <summary>
        /// The same instance is passed to the chat handler and the request observer, so both work
        /// on one shared log.
        /// </summary>
        public readonly ClanLog ClanLog;
        

        private readonly SpellPointRequestObserver requestObserver;
        private readonly ClanChatHandler chatHandler;

        public ClanChatService()
        {
            ClanLog = new();
            chatHandler = new ClanChatHandler(ClanLog);

            // Only this signal uses AddListenerOnce; the other handlers stay registered for the
            // life of the service.
            GlobalContext.GetSignal<UserLoadedSignal>().AddListenerOnce(OnPlayerLoaded);
            GlobalContext.GetSignal<ClanJoinedSignal>().AddListener(OnJoinedClan);
            GlobalContext.GetSignal<ClanLeftSignal>().AddListener(OnClanLeft);
            GlobalContext.GetSignal<KickedFromClanSignal>().AddListener(OnKickedFromClan);
            requestObserver = new SpellPointRequestObserver(ClanLog);
            GlobalContext.GetSignal<ClanUpdatedSignal>().AddListener(OnClanUpdated);
        }

        /// <summary>
        /// Join takes no names, Leave takes only the target, and Promotion, Demotion and Kick pass
        /// the target first and the sender second. Any other value returns EmptyText.Instance
        /// rather than null.
        /// </summary>
        public ILocalizedText GetEventText(EClanLogEvents eventType, string senderUserName, string targetUserName)
        {
            switch (eventType)
            {
                case EClanLogEvents.Join:
                    return new LocalizedText("label_joinEvent_eventLog");

                case EClanLogEvents.Leave:
                    return new LocalizedText("label_leaveEvent_eventLog", targetUserName);

                case EClanLogEvents.Promotion:
                    return new LocalizedText("label_promotionEvent_eventLog", targetUserName, senderUserName);

                case EClanLogEvents.Demotion:
                    return new LocalizedText("label_demotionEvent_eventLog", targetUserName, senderUserName);

                case EClanLogEvents.Kick:
                    return new LocalizedText("label_kickEvent_eventLog", targetUserName, senderUserName);

                default:
                    return EmptyText.Instance;
            }
        }

        /// <summary>
        /// Broadcast for online clan members - updates their local clan data.
        /// </summary>
        public void SendClanUpdateMessage(bool updateLocaly, IClanUpdate update)
        {
            // Does nothing for a player without a clan, so neither the local refresh nor the
            // broadcast happens.
            if (GlobalContext.GetService<ClanService>().IsClanMember())
            {
                // With updateLocaly true, ClanUpdateService refreshes the player's clan. Otherwise
                // ClanUpdatedSignal is dispatched at once, which also runs OnClanUpdated in this
                // class. In both cases the update is then sent to the other members.
                if (updateLocaly)
                {
                    GlobalContext.GetService<ClanUpdateService>().UpdatePlayerClan(false);
                }
                else
                {
                    GlobalContext.GetSignal<ClanUpdatedSignal>().Dispatch();
                }
                chatHandler.SendUpdateMessage(update);
            }
        }

        public void SendPlayerKickedMessage(string userTag)
        {
            chatHandler.SendKickMessage(userTag);
        }

        private void OnClanLeft(Clan clan)
        {
            // Disconnects first, then empties the shared log, then syncs the stored flag with the
            // new non-member state.
            chatHandler.Disconnect();
            ClanLog.Clear();
            UpdateClanFlag();
        }

        private void OnJoinedClan(Clan clan)
        {
            // Connects before the join event and the MemberJoinedClanUpdate are sent through the
            // same handler.
            chatHandler.Connect();
            User user = GlobalContext.GetModel<IGameState>().User;
            SendMessage(new EventClanLogMessage(EClanLogEvents.Join, user.PlayerTag, user.PlayerName));
            ClanMember member = GlobalContext.GetService<ClanService>().GetPlayerClanMember();
            // Passes false, so local listeners are told through ClanUpdatedSignal rather than
            // through a ClanUpdateService refresh.
            SendClanUpdateMessage(false, new MemberJoinedClanUpdate(member));
            UpdateClanFlag();
        }

        private void OnPlayerLoaded(User user)
        {
            // A player who loads with a clan gets the flag synced and chat connected.
            if (user.Clan != null)
            {
                UpdateClanFlag();
                chatHandler.Connect();
            }
            else
            {
                bool featureUnlocked = GlobalContext.GetService<ClanService>().IsClanFeatureUnlocked();
                bool flag = GlobalContext.GetService<ILocalStorageReader>().GetBool(flagKey, false);
                // Both conditions must hold: the clan feature is unlocked, and the stored flag
                // still says member while the loaded user has no clan.
                if (featureUnlocked && flag)
                {
                    // Kicked player from clan
                    LOGGER.LogInfo("Player has been kicked from the clan.");
                    // The player is not a member here, so this writes false. The next load then
                    // finds the flag false and does not show the popup again.
                    UpdateClanFlag();
                    ShowKickedPopup();
                }
            }
        }

        private void ShowKickedPopup()
        {
            PopUpDialogContext context = new PopUpDialogContext();
            context.HeaderText = new LocalizedText("label_kickedFromClan_popUpHeader");
            context.MessageText = new LocalizedText("label_kickedFromClan_popUpMessage");
            context.AddButton(DefaultPopUpButtonLabels.Ok, null);
            // The popup goes through MenuActionService as a scheduled action instead of opening
            // directly. Its single Ok button has a null callback.
            GlobalContext.GetService<MenuActionService>().ScheduleAction(OpenDialogMenuAction.Create<PopupDialog>(context));
        }

        public void SendMessage(IClanLogMessage message)
        {
            chatHandler.SendMessage(message);
        }

        /// <summary>
        /// Counts members other than the local player whose status is anything but OFFLINE.
        /// Example: a clan of 5, with the local player and 2 others online, returns 2. Without a
        /// clan it returns 0.
        /// </summary>
        public int GetOnlineMemberCount()
        {
            string playerTag = GlobalContext.GetModel<IGameState>().User.PlayerTag;
            int onlineCount = 0;
            Clan playerClan = GlobalContext.GetService<ClanService>().GetPlayerClan();
            if (playerClan != null)
            {
                foreach (ClanMember member in playerClan.MemberStorage.GetMembers())
                {
                    if (member.Tag != playerTag && member.Status.status != Chat.Enums.EPlayerStatus.OFFLINE)
                    {
                        onlineCount++;
                    }
                }
            }
            return onlineCount;
        }

        public void ShareSpellDeck(int heroId, int skinId, ISpellCardDeck deck)
        {
            // Non-members get neither the message nor the toast. The toast is dispatched right
            // after the send call.
            if (GlobalContext.GetService<ClanService>().IsClanMember())
            {
                SpellDeckClanLogMessage message = new SpellDeckClanLogMessage(heroId, skinId, deck);
                SendMessage(message);
                ToastVO toast = new ToastVO(new LocalizedText("label_deckShared_toast"));
                GlobalContext.GetSignal<ShowToastSignal>().Dispatch(toast);
            }
        }

        public void ShareReplay(MatchData match, string targetUserTag)
        {
            // Same guard and toast pattern as ShareSpellDeck, with a replay message addressed to
            // targetUserTag.
            if (GlobalContext.GetService<ClanService>().IsClanMember())
            {
                ReplayClanLogMessage message = new ReplayClanLogMessage(match, targetUserTag);
                SendMessage(message);
                ToastVO toast = new ToastVO(new LocalizedText("label_replayShared_toast"));
                GlobalContext.GetSignal<ShowToastSignal>().Dispatch(toast);
            }
        }

        private void UpdateClanFlag()
        {
            bool member = GlobalContext.GetService<ClanService>().IsClanMember();
            ILocalStorageReader reader = GlobalContext.GetService<ILocalStorageReader>();
            // Writes only when the stored value differs from the current membership, so the log
            // line marks a real change.
            if (reader.GetBool(flagKey, false) != member)
            {
                ILocalStorageWriter writer = GlobalContext.GetService<ILocalStorageWriter>();
                writer.SetBool(flagKey, member);
                LOGGER.LogInfo("Clan flag updated: {0}", member);
            }
        }

        private void OnClanUpdated()
        {
            // Passes the current member list to the request observer each time ClanUpdatedSignal
            // fires.
            Clan clan = GlobalContext.GetService<ClanService>().GetPlayerClan();
            requestObserver.Update(clan.MemberStorage.GetMembers());
        }

        private void OnKickedFromClan()
        {
            // Syncs the flag before the popup, so the next OnPlayerLoaded does not report the same
            // kick a second time.
            UpdateClanFlag();
            ShowKickedPopup();
        }
    }
}
