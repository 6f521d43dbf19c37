/*
 * Converts backend response data into client models in the game state and dispatches signals
 * announcing each change. Handlers that change the user take a UserUpdateHandle from
 * RegisterUserUpdate. HandleBackendUser ignores any response whose handle is older than the newest
 * registration, and the reward, match and IAP handlers inherit that check through it. Most
 * handlers read the heap size on entry and log the delta through MemoryProfiler on their main
 * return path. Clan data is either merged into the player's own clan or built into detached Clan
 * objects.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Debugging;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Network
{
    public static class BackendResponseHandler
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(BackendResponseHandler));
        /// <summary>
        /// Id of the most recent registration, shared by every caller. It starts at 0, so the first
        /// handle gets id 1.
        /// </summary>
        private static int userUpdateId = 0;
        
        public static UserUpdateHandle RegisterUserUpdate()
        {
            // The counter rises before the handle is created, so each new registration makes every
            // earlier handle stale.
            userUpdateId++;
            LOGGER.LogInfo("Registering User update '{0}'", userUpdateId);
            return new UserUpdateHandle(userUpdateId);
        }

        public static User HandleBackendUser(UserUpdateHandle handle, BackendUser backendUser)
        {
            long preHeap = MemoryProfiler.GetHeapSize();
            
            User localUser = GlobalContext.GetModel<IGameState>().User;

            // Example: handles 3 and 4 are registered, and the response for 3 arrives. It is
            // skipped because 3 < 4, even if the response for 4 has not arrived yet. Calls that
            // reuse the newest handle are all applied.
            if (handle.Id < userUpdateId)
            {
                LOGGER.LogInfo("User update '{0}' is skipped because the current update id is '{1}'", handle.Id, userUpdateId);
                // The skip path returns the user unchanged, dispatches no UserUpdatedSignal, and
                // does not log the heap delta.
                return localUser;
            }
            
            LOGGER.LogInfo("Updating user by request '{0}'", handle.Id);
            
            NetworkParser.UpdateUser(localUser, backendUser);
            
            GlobalContext.GetSignal<UserUpdatedSignal>().Dispatch(localUser);
            
            MemoryProfiler.LogFunctionDelta("HandleBackendUser", preHeap);
            return localUser;
        }

        public static PublicProfile HandleBackendPublicProfile(BackendPublicProfile backendPublicProfile)
        {
            long preHeap = MemoryProfiler.GetHeapSize();
            
            User localUser = GlobalContext.GetModel<IGameState>().User;

            // The profile is flagged as the local player's when its tag equals the local
            // PlayerTag, for example "ABC" against "ABC". Comparing "ABC" with "abc" would not
            // match.
            PublicProfile publicProfile = new PublicProfile(backendPublicProfile.tag == localUser.PlayerTag);
            
            NetworkParser.UpdatePublicProfile(publicProfile, backendPublicProfile);
            
            MemoryProfiler.LogFunctionDelta("HandleBackendPublicProfile", preHeap);
            return publicProfile;
        }
        
        public static Reward HandleBackendReward(UserUpdateHandle handle, EConditionType conditionType, BackendRewardResult backendReward, params RewardDetail[] details)
        {
            long preHeap = MemoryProfiler.GetHeapSize();
            
            // The snapshot must be taken before HandleBackendUser changes the user. Otherwise the
            // before and after snapshots would match and the reward would show no change.
            PlayerProfileSnapshot beforeSnapshot = new PlayerProfileSnapshot(GlobalContext.GetModel<IGameState>().User);
            
            User user = HandleBackendUser(handle, backendReward.user);
            // If the update was skipped as stale, both snapshots describe the same unchanged user.
            Reward reward = new Reward(backendReward.definitionId, conditionType, beforeSnapshot, new PlayerProfileSnapshot(user), details);
            NetworkParser.ParseBackendRewardResult(backendReward, user, reward.Rewards);
            
            GlobalContext.GetSignal<RewardsReceivedSignal>().Dispatch(reward);
            
            MemoryProfiler.LogFunctionDelta("HandleBackendReward", preHeap);
            return reward;
        }

        public static MatchReward HandleBackendMatchReward(UserUpdateHandle handle, BackendMatchReward backendReward, EMatchTypes matchType)
        {
            long preHeap = MemoryProfiler.GetHeapSize();
            
            MatchReward matchReward = new MatchReward();
            matchReward.ConsumedTeamBonus = backendReward.consumedTeamBonus;
            matchReward.NewHighestRankReached = backendReward.newHighestRankReached;
            matchReward.ConsumedKey = backendReward.consumedKey;

            // The player reward is built only when the result carries user data; otherwise
            // matchReward.Reward is not assigned here.
            if (backendReward.rewards.user != null)
            {
                matchReward.Reward = HandleBackendReward(handle, EConditionType.MATCH_REWARD, backendReward.rewards,
                    new RewardDetail(ERewardDetails.MatchType, matchType));
            }

            matchReward.OpponentRewardDefinitionId = backendReward.opponentRewardDefinitionId;
            // A negative id or a missing reward object means no opponent reward; 0 and above count as valid ids.
            if (backendReward.opponentRewardDefinitionId >= 0 && backendReward.opponentReward != null)
            {
                // This uses the same handle as the player reward, so both pass or fail the stale
                // check together.
                matchReward.OpponentReward = HandleBackendReward(handle, EConditionType.OPPONENT_REWARD, backendReward.opponentReward,
                    new RewardDetail(ERewardDetails.MatchType, matchType));
            }
            
            GlobalContext.GetSignal<MatchRewardReceivedSignal>().Dispatch(matchReward);
            
            MemoryProfiler.LogFunctionDelta("HandleBackendMatchReward", preHeap);
            return matchReward;
        }

        public static void HandleBackendFriendList(BackendFriendList backendFriends)
        {
            long preHeap = MemoryProfiler.GetHeapSize();
            
            // A missing list leaves the current friends as they are and sends no update
            // signal.
            if (backendFriends.friendList == null)
            {
                // This path also skips the heap delta log.
                return;
            }
            
            User user = GlobalContext.GetModel<IGameState>().User;

            // The friend collection is updated in place, so holders of user.Friends see the new
            // entries.
            NetworkParser.UpdateFriendList(user.Friends, backendFriends);
            
            GlobalContext.GetSignal<UserUpdatedSignal>().Dispatch(user);
            
            MemoryProfiler.LogFunctionDelta("HandleBackendFriendList", preHeap);
        }

        public static IAPResponse HandleBackendIAPResponse(UserUpdateHandle handle, BackendIAPResponse iapResponse)
        {
            long preHeap = MemoryProfiler.GetHeapSize();
            
            IAPResponse response = new IAPResponse();
            
            // One IAPResult is added per backend entry, in the same order, whichever branch
            // handles it.
            foreach (var backendData in iapResponse.resultList)
            {
                IAPResult iapResult = new IAPResult();

                // Error entries carry only the Error flag; product, transaction and reward keep
                // their defaults.
                if (backendData.error)
                {
                    iapResult.Error = true;
                    response.IAPResultList.Add(iapResult);
                    continue;
                }

                // A missing reward, user or user id yields a result with no error and no reward,
                // and the rewards dialog is closed.
                if (string.IsNullOrEmpty(backendData.reward?.user?.id))
                {
                    response.IAPResultList.Add(iapResult);
                    // Early return means not closing the transaction, make sure we close the dialog
                    GlobalContext.GetSignal<CloseDialogSignal>().Dispatch<RewardsDialog>();
                    continue;
                }

                iapResult.IsTestPayment = backendData.isTestPayment;
                iapResult.ProductId = backendData.productId;
                iapResult.TransactionId = backendData.transactionId;
                // This goes through HandleBackendReward, so the user update, the reward snapshots
                // and RewardsReceivedSignal follow the same stale-handle rules.
                iapResult.Reward = HandleBackendReward(handle, EConditionType.SHOP, backendData.reward);
                iapResult.TrackingPrice = backendData.trackingPrice;
                response.IAPResultList.Add(iapResult);
            }
            
            MemoryProfiler.LogFunctionDelta("HandleBackendIAPResponse", preHeap);
            return response;
        }
        
        public static Clan HandleBackendClan(BackendClan clanData, bool isPlayerClan, bool createClan)
        {
            long preHeap = MemoryProfiler.GetHeapSize();
            
            User user = GlobalContext.GetModel<IGameState>().User;
            
            // The player's clan is merged in place when one exists or createClan asks for it.
            // Example: isPlayerClan true, no current clan and createClan false falls through to a
            // detached clan, leaving the user unchanged.
            if (isPlayerClan && (user.Clan != null || createClan))
            {
                if (user.Clan == null)
                {
                    user.Clan = new Clan();
                    // The score's clan tag is set only when the clan object is first created, not
                    // on later updates.
                    user.Score.ClanTag = clanData.tag;
                }

                user.Clan.Update(clanData);
                GlobalContext.GetSignal<ClanUpdatedSignal>().Dispatch();
                
                MemoryProfiler.LogFunctionDelta("HandleBackendClan", preHeap);
                return user.Clan;
            }

            // Clans that are not the player's are built fresh each call and are not stored on the
            // user.
            Clan clan = new Clan();
            clan.Update(clanData);
            
            MemoryProfiler.LogFunctionDelta("HandleBackendClan", preHeap);
            return clan;
        }

        public static IPromise<List<Clan>> HandleBackendClanList(IPromise<BackendClanList> responsePromise)
        {
            long preHeap = MemoryProfiler.GetHeapSize();
            
            Promise<List<Clan>> returnPromise = new Promise<List<Clan>>();

            // Catch is attached to the promise returned by Then, so it receives both a rejected
            // response and an exception thrown while converting the list.
            responsePromise.Then(clanList =>
            {
                returnPromise.Resolve(HandleBackendClanList(clanList));
            }).Catch(ex =>
            {
                returnPromise.Reject(ex);
            });
            
            // The delta covers only setting up the continuation, unless the response promise was
            // already settled and Then ran at once.
            MemoryProfiler.LogFunctionDelta("HandleBackendClanList", preHeap);
            return returnPromise;
        }
        
        public static List<Clan> HandleBackendClanList(BackendClanList data)
        {
            // The capacity matches the backend count and the order is kept. A null value list
            // throws here, which the promise overload turns into a rejection.
            var clanList = new List<Clan>(data.value.Count);
            
            foreach (var clanData in data.value)
            {
                var clan = new Clan();
                clan.Update(clanData);
                clanList.Add(clan);
            }

            return clanList;
        }
    }
}
