using System;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Data
{
    /// <summary>
    /// The clan settings a leader may change, as set in the modify dialog and sent to the backend.
    /// Serializable so that Unity can serialize it.
    /// </summary>
    [Serializable]
    public struct ClanModificationData
    {
        public string Description;
        public ClanIcon Icon;
        public ClanRegion Region;
        public EClanStatus Status;
        public int RequiredScore;

        public BackendClanModifyData ToBackend()
        {
            return new BackendClanModifyData
            {
                icon = Icon != null ? Icon.ToBackend() : null,
                description = Description,
                region = Region != null ? Region.RegionCode : null,
                requiredScore = RequiredScore,
                status = (int)Status
            };
        }

        /// <summary>
        /// Reads the backend form back. The region code is looked up in the region database, and a
        /// status of -1 (not set) leaves Status unchanged.
        /// </summary>
        public void Update(BackendClanModifyData data)
        {
            Description = data.description;
            Icon = new ClanIcon();
            Icon.Update(data.icon);
            Region = GlobalContext.GetModel<GameDatabaseModel>().Database.ClanRegionDatabase.GetRegionByCode(data.region);
            RequiredScore = data.requiredScore;
            if (data.status >= 0)
            {
                Status = (EClanStatus)data.status;
            }
        }
    }
}
