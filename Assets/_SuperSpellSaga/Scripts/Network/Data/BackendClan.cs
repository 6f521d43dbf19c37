/*
 * Serializable clan record holding identity, description, creation timestamp, status, region,
 * score requirement, icon and members. Nothing here keeps memberCount in step with memberList.
 */
using System;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    [Serializable]
    public class BackendClan
    {
        public string tag;
        public string token;
        public string clanDisplayName;
        public string description;
        public long createdAtTimestamp;
        public int clanStatus;
        public string clanRegion;
        public int requiredScore;
        public BackendClanIcon icon;
        public int score;
        public List<BackendClanMember> memberList;
        public int memberCount;
        public int memberVersion;
    }
}
