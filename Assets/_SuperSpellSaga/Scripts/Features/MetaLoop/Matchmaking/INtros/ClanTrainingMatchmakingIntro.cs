/*
 * Shows the clan training matchmaking screen: the player's clan name and icon, how many clan
 * members are online, and whether another clan member is matchmaking in a way open to this player.
 * Setup fills the texts and subscribes to clan member status updates. Each update reruns the same
 * status check. Dispose unsubscribes, so every Setup must be followed by a Dispose before the next
 * Setup.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking.INtros
{
    public class ClanTrainingMatchmakingIntro : MatchmakingIntro
    {
        [SerializeField]
        private LocalizedTextComponent clanNameTxt;

        [SerializeField]
        private LocalizedTextComponent onlineCountTxt;

        [SerializeField]
        private LocalizedTextComponent statusTxt;

        [SerializeField]
        private ClanIconWidget iconWidget;

        private bool wasClanMemberInMatchmaking = false;

        public override void Dispose()
        {
            base.Dispose();

            GlobalContext.GetSignal<ClanMemberStatusUpdatedSignal>().RemoveListener(OnMemberStatusChanged);
            wasClanMemberInMatchmaking = false;
        }

        /// <summary>
        /// Overrides the untyped Setup directly, so the setup argument is never read here. The
        /// status is computed once before the listener is added. GetPlayerClan must return a clan,
        /// since its Name and Icon are read without a check.
        /// </summary>
        public override void Setup(IMatchmakingIntroSetup setup)
        {
            base.Setup(setup);

            wasClanMemberInMatchmaking = false;

            UpdateStatus();

            GlobalContext.GetSignal<ClanMemberStatusUpdatedSignal>().AddListener(OnMemberStatusChanged);

            Clan playerClan = GlobalContext.GetService<ClanService>().GetPlayerClan();
            clanNameTxt.SetText(new FixedLocalizedText(playerClan.Name));
            iconWidget.SetIcon(playerClan.Icon);
        }

        /// <summary>
        /// The changed member is not looked at; any status change triggers a full rescan of the
        /// clan's members.
        /// </summary>
        private void OnMemberStatusChanged(ClanMember member)
        {
            UpdateStatus();
        }

        private void UpdateStatus()
        {
            int onlineCount = GlobalContext.GetService<ClanChatService>().GetOnlineMemberCount();
            onlineCountTxt.SetText(new LocalizedText("label_matchmaking_clanMemberOnlineCount", onlineCount));

            string playerTag = GlobalContext.GetModel<IGameState>().User.PlayerTag;
            ClanMemberStorage memberStorage = GlobalContext.GetService<ClanService>().GetPlayerClan().MemberStorage;

            bool isAnyClanMemberInMatchmaking = false;
            // A member counts only when all three hold: it is not the local player, its status
            // message is empty or equals the local player's tag, and its status is
            // CLAN_MATCHMAKING. For example, a matchmaking member whose message holds another
            // player's tag is skipped.
            foreach (var member in memberStorage.GetMembers())
            {
                if (playerTag.Equals(member.Status.friendTag))
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(member.Status.statusMessage) && !playerTag.Equals(member.Status.statusMessage))
                {
                    continue;
                }

                switch (member.Status.status)
                {
                    case Chat.Enums.EPlayerStatus.CLAN_MATCHMAKING:
                        isAnyClanMemberInMatchmaking = true;
                        break;
                }

                // Stops at the first member that qualifies, since one is enough to show that
                // challenges are available.
                if (isAnyClanMemberInMatchmaking)
                {
                    break;
                }
            }

            if (isAnyClanMemberInMatchmaking)
            {
                statusTxt.SetText(new LocalizedText("label_matchmaking_challengesAvailable_clanTrainingMatch"));
            }
            else
            {
                statusTxt.SetText(new LocalizedText("label_matchmaking_noChallenge_clanTrainingMatch"));
            }
        }
    }
}
