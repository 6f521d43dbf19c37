/*
 * Specialises the online tab bar button for the local player's clan. The players it checks are the
 * clan's members, and a member in CLAN_MATCHMAKING status counts as a challenge. The UI is
 * recounted whenever a clan is joined, left or updated, or a member's status changes. Each handler
 * ignores its argument and simply calls UpdateUI.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Signals;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers
{
    public class ClanTabBarButtonController : BaseOnlineTabBarButtonController
    {
        protected override EPlayerStatus RequiredChallengeStatus => EPlayerStatus.CLAN_MATCHMAKING;

        /// <summary>
        /// Called from the base Start. Each listener added here is removed in UnregisterFromSignals
        /// with the same method group, so the base OnDestroy detaches all four.
        /// </summary>
        protected override void RegisterAtSignals()
        {
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<ClanJoinedSignal>()
                .AddListener(OnClanJoined);
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<ClanLeftSignal>()
                .AddListener(OnClanLeft);
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<ClanUpdatedSignal>()
                .AddListener(OnClanUpdated);
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<ClanMemberStatusUpdatedSignal>()
                .AddListener(OnMemberStatusChanged);
        }

        protected override void UnregisterFromSignals()
        {
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<ClanJoinedSignal>()
                .RemoveListener(OnClanJoined);
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<ClanLeftSignal>()
                .RemoveListener(OnClanLeft);
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<ClanUpdatedSignal>()
                .RemoveListener(OnClanUpdated);
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<ClanMemberStatusUpdatedSignal>()
                .RemoveListener(OnMemberStatusChanged);
        }

        /// <summary>
        /// Iterator: the clan lookup runs lazily when UpdateUI enumerates, so each refresh reads
        /// the clan as it is at that moment. With no clan it yields nothing, so the button shows no
        /// online members and no challenge.
        /// </summary>
        protected override IEnumerable<FriendOnlineStatusVo> GetPlayers()
        {
            var clan = GameUtilities.Communication.Registries.impl.GlobalContext.GetService<ClanService>()
                .GetPlayerClan();
            if (clan != null)
            {
                foreach (var member in clan.MemberStorage.GetMembers())
                {
                    yield return member.Status;
                }
            }
        }

        /// <summary>
        /// The member argument is unused; any status change triggers a full recount over all
        /// members.
        /// </summary>
        private void OnMemberStatusChanged(ClanMember member)
        {
            UpdateUI();
        }
        
        private void OnClanJoined(Clan clan)
        {
            UpdateUI();
        }

        private void OnClanLeft(Clan clan)
        {
            UpdateUI();
        }

        private void OnClanUpdated()
        {
            UpdateUI();
        }
    }
}
