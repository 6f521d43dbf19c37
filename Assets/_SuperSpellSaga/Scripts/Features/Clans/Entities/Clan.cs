/*
 * Keeps a clan's state in step with the backend. Update overwrites every field from a BackendClan,
 * while ApplyModification changes only the settings a leader can edit. Icon and MemberStorage are
 * created once in the constructor and are then updated in place, never replaced, so references to
 * them stay current. Region codes are resolved through the game database model, and Dispose is
 * passed on to the member storage.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Data;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Entities
{
    /// <summary>
    /// A clan as known from the backend: settings, banner, score and members. The player's own
    /// clan object is kept and updated in place.
    /// </summary>
    public class Clan : IDisposable
    {
        /// <summary>
        /// A clan holds at most 30 members (the member count filter runs from 1 to 30).
        /// </summary>
        public const int MaxMembers = 30;

        public string Tag { get; private set; }

        public string Token { get; private set; }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public DateTime CreationDate { get; private set; }

        public EClanStatus Status { get; private set; }

        public ClanRegion Region { get; private set; }

        public int RequiredScore { get; private set; }

        public ClanIcon Icon { get; private set; }

        public int Score { get; private set; }

        /// <summary>
        /// Changes on the backend whenever the member list changes; sent back when refetching.
        /// </summary>
        public int MemberVersion { get; private set; }

        public ClanMemberStorage MemberStorage { get; private set; }

        public int MaximalMemberCount => MaxMembers;

        public Clan()
        {
            // Strings start empty, so a clan read before its first Update gives empty strings and
            // not null.
            Tag = string.Empty;
            Token = string.Empty;
            Name = string.Empty;
            Description = string.Empty;
            Icon = new ClanIcon();
            MemberStorage = new ClanMemberStorage(this);
        }

        public void Update(BackendClan data)
        {
            Tag = data.tag;
            Token = data.token;
            Name = data.clanDisplayName;
            Description = data.description;
            // MillisToDateTime converts the millisecond timestamp, and SpecifyKind then marks the
            // result as UTC without shifting its clock time.
            CreationDate = DateTime.SpecifyKind(DateTimeUtility.MillisToDateTime(data.createdAtTimestamp), DateTimeKind.Utc);
            Status = (EClanStatus)data.clanStatus;
            // This is null when no database model is available (see GetRegion).
            Region = GetRegion(data.clanRegion);
            RequiredScore = data.requiredScore;
            Icon.Update(data.icon);
            Score = data.score;
            MemberVersion = data.memberVersion;
            MemberStorage.Update(data.memberList, data.memberCount);
        }

        /// <summary>
        /// Applies settings changed by a leader (received as a clan update).
        /// </summary>
        public void ApplyModification(ClanModificationData data)
        {
            Description = data.Description;
            // CopyFrom fills the existing icon instead of replacing it, so anyone holding Icon
            // sees the change.
            Icon.CopyFrom(data.Icon);
            // A null region from the dialog keeps the current region, unlike Update, which stores
            // whatever the lookup returns, null included.
            if (data.Region != null)
            {
                Region = data.Region;
            }
            // Status is always copied. ClanModificationData.Update keeps its previous Status when
            // the backend status is -1, so that kept value lands here.
            Status = data.Status;
            RequiredScore = data.RequiredScore;
        }

        public ILocalizedText GetStatusText()
        {
            return GlobalContext.GetService<ClanService>().GetStatusText(Status);
        }

        public void Dispose()
        {
            MemberStorage.Dispose();
        }

        private static ClanRegion GetRegion(string regionCode)
        {
            GameDatabaseModel databaseModel = GlobalContext.GetModel<GameDatabaseModel>();
            // With no GameDatabaseModel bound, the region is null and no lookup is tried.
            return databaseModel != null ? databaseModel.Database.ClanRegionDatabase.GetRegionByCode(regionCode) : null;
        }
    }
}
