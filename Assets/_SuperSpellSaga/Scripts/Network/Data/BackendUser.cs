/*
 * Response payload for a player account, with public fields holding identity, currencies,
 * progression, timers, heroes, friends and sharing data. BackendResponseHandler passes it to
 * NetworkParser.UpdateUser, which copies it into the local User model. Nested objects such as
 * friendList and publicProfile use the same types that the handler's friend and profile methods
 * accept.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Achievements.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Score.VOs;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    /// <summary>
    /// With [Serializable] and public fields, Unity serializers such as JsonUtility map data to
    /// these fields by name. Renaming a field changes which data it receives.
    /// </summary>
    [Serializable]
    public class BackendUser 
    {
        public string id;
        public string hash;
        public string facebookId;
        public string appleId;
        public string googleId;
        public string accountLevel;
        public int logLevel;
        public bool papertrailEnabled;
        public string accountStatus;
        public BackendPlayerScore scoreObject;
        public BackendFriend friendObject;
        public BackendPublicProfile publicProfile;
        public string tag;
        public string friendToken;
        public int softCurrency;
        public int hardCurrency;
        public int credits;
        public int unlockTokens;
        public int premiumScore;
        public float teamBonus;
        public int tutorialProgress;
        public List<int> asynchronousTutorialProgress;
        public int areaDefinitionId;
        public int stageDefinitionId;
        public int stagePoints;
        public int winCountRewardVictoryCount;
        public int winCountRewardTimePassed;
        public int nextIdleRewardTimeLeft;
        public int currentIdleRewardStacks;
        public int questBonusTimeLeft;
        public int nextHeroKeysTimeLeft;
        public int nextAdChestTimeLeft;
        public List<BackendAdOfferDataPair> adOffers;
        public BackendFriendList friendList;
        public List<BackendHero> heroList;
        public List<BackendMapSlot> mapSlotList;
        public List<int> boughtNonConsumableProducts;
        public int areaBossAttackCount;
        public float areaBossDamage;
        public int offlineMatchTickets;
        public int daysSinceLastOfflineMatch;
        public List<int> emotes;
        public List<int> selectedEmotes;
        public int lastMatchState;
        public bool processedRefunds;
        public BackendSpellSharingData spellSharingData;
        public int renamingTokens;
    }
}
