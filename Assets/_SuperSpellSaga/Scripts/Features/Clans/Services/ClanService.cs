/*
 * Gives other code one place to ask about the local player's clan state and to reach the clan
 * request handlers. It reads the player's clan from the game state User model on each call and
 * caches nothing, so membership checks always reflect the current model. It also converts clan
 * scores, keeps a copied cache of search results, maps status and member levels to localized
 * texts, and opens the clan training matchmaking dialog.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Handlers;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using System.Collections.Generic;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Services
{
    /// <summary>
    /// Responsible for calling clan API endpoints.
    /// Provides utility methods for checking clan features.
    /// </summary>
    public class ClanService : IService
    {
        public readonly CreateClanHandler CreateHandler;
        public readonly JoinClanHandler JoinHandler;
        public readonly LeaveClanHandler LeaveHandler;
        public readonly ModifyClanHandler ModifyHandler;
        public readonly ClanMemberLevelHandler MemberLevelHandler;
        public readonly ClanSearchHandler SearchHandler;
        public readonly GetClanHandler GetHandler;

        private readonly List<Clan> cachedSearchResult;

        public ClanService()
        {
            // Every handler except SearchHandler receives this service in its constructor.
            CreateHandler = new (this);
            JoinHandler = new (this);
            LeaveHandler = new (this);
            ModifyHandler = new (this);
            MemberLevelHandler = new (this);
            SearchHandler = new ();
            GetHandler = new (this);

            // 50 is only the starting capacity; SetCachedSearchResult can store more.
            cachedSearchResult = new List<Clan>(50);
        }

        public int ConvertScore(int score)
        {
            // Divides by 30 and rounds to the nearest integer with Mathf.RoundToInt. Example: 100
            // becomes 3.33, then 3, and UnconvertScore(3) gives 90, so a round trip can lose up to
            // 15 points.
            return Mathf.RoundToInt(score / 30f);
        }

        public int UnconvertScore(int score)
        {
            return score * 30;
        }

        public List<Clan> GetCachedSearchResult()
        {
            // Returns a copy, so callers can change the list without touching the cache.
            return new List<Clan>(cachedSearchResult);
        }

        public void SetCachedSearchResult(List<Clan> list)
        {
            // Replaces the whole cache; the entries are copied into the existing list rather than
            // keeping the caller's list.
            cachedSearchResult.Clear();
            cachedSearchResult.AddRange(list);
        }

        public bool IsClanFeatureUnlocked()
        {
            return GlobalContext.GetService<FeatureService>().HasStatus(EFeatures.CLANS, EFeatureStatus.UNLOCKED);
        }

        public PlayerClanInfo GetPlayerClanInfo()
        {
            Clan playerClan = GetPlayerClan();
            if (playerClan != null)
            {
                // Returns null without a clan. The icon is copied into the info's own ClanIcon
                // with CopyFrom rather than assigned.
                PlayerClanInfo info = new() { ClanName = playerClan.Name };
                info.ClanIcon.CopyFrom(playerClan.Icon);
                info.MemberLevel = GetPlayerClanMember().Level;
                return info;
            }
            return null;
        }

        public Clan GetPlayerClan()
        {
            return GlobalContext.GetModel<IGameState>().User.Clan;
        }

        public bool IsClanMember()
        {
            return GetPlayerClan() != null;
        }

        /// <summary>
        /// Returns whether or not the player can modify the clan.
        /// </summary>
        public bool CanModifyClan()
        {
            ClanMember member = GetPlayerClanMember();
            // Member levels run from 0 to 3 (see GetMemberLevelName), so only levels 2 and 3 can
            // modify. A player not found in the clan storage gets false.
            return member == null ? false : member.Level >= 2;
        }

        /// <summary>
        /// Returns the player using the tag in the User model. If the player doesn't have a clan, returns null.
        /// </summary>
        public ClanMember GetPlayerClanMember()
        {
            User user = GlobalContext.GetModel<IGameState>().User;
            // Looks up the player's own tag in the clan storage, so the local player is expected
            // to be one of the stored members.
            if (user.Clan == null) return null;
            return user.Clan.MemberStorage.GetClanMember(user.PlayerTag);
        }

        /// <summary>
        /// Returns clan member of the current player's clan associated with the given tag, or null if not found.
        /// </summary>
        public ClanMember GetMemberOfPlayerClan(string playerTag)
        {
            Clan playerClan = GetPlayerClan();
            if (playerClan == null) return null;
            return playerClan.MemberStorage.GetClanMember(playerTag);
        }

        public bool CanJoinClan()
        {
            // Needs the feature unlocked and no current clan; the overload below adds checks on
            // the target clan.
            return IsClanFeatureUnlocked() && !IsClanMember();
        }

        public bool CanJoinClan(Clan clan, bool ignoreMemberCount)
        {
            // The clan must be Public. The capacity check is skipped when ignoreMemberCount is
            // true, so a full public clan passes only in that case.
            return CanJoinClan() && clan.Status == EClanStatus.Public && (ignoreMemberCount || !clan.MemberStorage.IsFull);
        }

        public bool IsPlayerClan(string clanTag)
        {
            Clan playerClan = GetPlayerClan();
            return playerClan != null && playerClan.Tag == clanTag;
        }

        public bool IsMemberOfPlayerClan(string userTag)
        {
            Clan playerClan = GetPlayerClan();
            return playerClan != null && playerClan.MemberStorage.GetClanMember(userTag) != null;
        }

        public ILocalizedText GetStatusText(EClanStatus status)
        {
            switch (status)
            {
                case EClanStatus.Public:
                    return new LocalizedText("label_privacyLevel_public");

                case EClanStatus.Private:
                    return new LocalizedText("label_privacyLevel_private");

                case EClanStatus.Closed:
                    return new LocalizedText("label_privacyLevel_closed");

                default:
                    return EmptyText.Instance;
            }
        }

        public ILocalizedText GetMemberLevelName(int memberLevel)
        {
            // Accepts levels 0 through 3, giving keys clanMemberLevel_0 to clanMemberLevel_3. Any
            // other level returns EmptyText.Instance.
            if (memberLevel >= 0 && memberLevel <= 3)
            {
                return new LocalizedText("clanMemberLevel_" + memberLevel);
            }
            else
            {
                return EmptyText.Instance;
            }
        }

        public void StartClanTraining(string targetMember = null)
        {
            Clan clan = GetPlayerClan();
            // Without a clan the dialog is not opened at all.
            if (clan == null) return;
            MatchmakingDialogContext context = new MatchmakingDialogContext(GlobalContext.GetModel<GameDatabaseModel>().Database.GameModeDatabase.GetGameMode(EMatchTypes.ClanTrainingMatch));
            // A null or empty target invites every member in storage, with no filter for the local
            // player. Otherwise only the given tag is added.
            if (string.IsNullOrEmpty(targetMember))
            {
                foreach (ClanMember member in clan.MemberStorage.GetMembers())
                {
                    context.TargetUsers.Add(member.Tag);
                }
            }
            else
            {
                context.TargetUsers.Add(targetMember);
            }
            GlobalContext.GetSignal<UISystem.Signals.OpenDialogSignal>().Dispatch<DefaultMatchmakingDialog>(context);
        }
    }
}
