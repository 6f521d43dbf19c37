// Stand-in for the game's backend server: rewards, match results, quests, the shop and events (reward/, match/left, match/updatebossdamage, quest/, shop/, event/).
using Newtonsoft.Json.Linq;

namespace SuperSpellSaga.Backend
{
    /// <summary>
    /// A reward, purchase or match result is answered in the reward result shape with the account;
    /// the stand-in grants no amounts (what a reward holds, prices, odds and timers are the real
    /// server's; a started quest runs for its reward's duration in the game's data). A purchase
    /// whose request sends no cost is refused; a quest speed-up takes the cost its request sends. Store purchases are unpaid (a failed result), and no season or event
    /// is kept.
    /// </summary>
    public partial class BackendServer
    {
        private void AddRewardRoutes()
        {
            routes["reward/match"] = call => MatchRewardReply(call.User);
            routes["reward/offlinematch"] = call => MatchRewardReply(call.User);
            routes["reward/collectachievementreward"] = call => RewardReply(call.User);
            routes["reward/collectfriendbonus"] = CollectFriendBonus;
            routes["reward/collectidlereward"] = call => RewardReply(call.User);
            routes["reward/collectmapreward"] = CollectMapReward;
            routes["reward/collectwincountreward"] = call => RewardReply(call.User);
            routes["match/left"] = call => UserReply(call.User);
            routes["match/updatebossdamage"] = UpdateBossDamage;
            routes["quest/start"] = StartQuest;
            routes["quest/speedup"] = SpeedUpQuest;
            routes["quest/adbonus"] = AddQuestBonus;
            routes["shop/buyiap"] = BuyIap;
            routes["shop/buypackage"] = call => Reply.Refused();
            routes["shop/collectadreward"] = call => RewardReply(call.User, call.Get<int>("valueTwo"));
            routes["shop/collectherokeys"] = CollectHeroKeys;
            routes["shop/getproducts"] = call => Reply.Of(new JObject { ["products"] = new JArray(), ["placement"] = new JObject() });
        }

        /// <summary>
        /// BackendMatchReward: the player's reward result, no opponent reward (-1).
        /// </summary>
        private Reply MatchRewardReply(JObject user)
        {
            return Reply.Of(new JObject
            {
                ["rewards"] = new JObject { ["definitionId"] = 0, ["user"] = UserView(user) },
                ["opponentRewardDefinitionId"] = -1
            });
        }

        private Reply CollectFriendBonus(Call call)
        {
            call.User["friendObject"]["friendBonusCollected"] = true;
            return RewardReply(call.User);
        }

        /// <summary>
        /// The collected keys leave no cooldown of the stand-in's: 0 seconds left, which the game
        /// reads as collected.
        /// </summary>
        private Reply CollectHeroKeys(Call call)
        {
            call.User["nextHeroKeysTimeLeft"] = 0;
            return RewardReply(call.User);
        }

        /// <summary>
        /// Body: {value: damage}; the area boss damage the player has dealt so far.
        /// </summary>
        private Reply UpdateBossDamage(Call call)
        {
            call.User["areaBossDamage"] = call.Get<float>("value");
            return UserReply(call.User);
        }

        /// <summary>
        /// The account's map slot with that id, holding a reward, or null.
        /// </summary>
        private static JObject FindMapSlot(JObject user, string slotId)
        {
            foreach (JObject slot in user["mapSlotList"])
            {
                if ((string)slot["id"] == slotId && slot["mapReward"] != null && slot["mapReward"].Type == JTokenType.Object
                    && !string.IsNullOrEmpty((string)slot["mapReward"]["id"]))
                {
                    return slot;
                }
            }
            return null;
        }

        /// <summary>
        /// Body: {value: map slot id}; the slot's reward is collected and leaves the slot.
        /// </summary>
        private Reply CollectMapReward(Call call)
        {
            JObject slot = FindMapSlot(call.User, call.Value("value"));
            if (slot == null)
            {
                return Reply.NotExisting();
            }

            int definitionId = (int)slot["mapReward"]["rewardDefinitionId"];
            slot["mapReward"] = AccountStore.EmptyMapReward();
            return RewardReply(call.User, definitionId);
        }

        /// <summary>
        /// Body: {valueOne: map slot id, valueTwo: the heroes' definition ids, -1 for none}; the
        /// quest runs for its reward's duration.
        /// </summary>
        private Reply StartQuest(Call call)
        {
            JObject slot = FindMapSlot(call.User, call.Value("valueOne"));
            if (slot == null)
            {
                return Reply.NotExisting();
            }

            int duration;
            setup.RewardDurations.TryGetValue((int)slot["mapReward"]["rewardDefinitionId"], out duration);
            slot["mapReward"]["timeLeft"] = duration;
            slot["mapReward"]["assignedHeroes"] = call.Get<JArray>("valueTwo") ?? new JArray();
            return UserReply(call.User);
        }

        /// <summary>
        /// Body: {valueOne: map slot id, valueTwo: the hard currency cost the game showed}; the cost
        /// is taken and the quest's reward is collected, leaving the slot.
        /// </summary>
        private Reply SpeedUpQuest(Call call)
        {
            JObject slot = FindMapSlot(call.User, call.Value("valueOne"));
            if (slot == null)
            {
                return Reply.NotExisting();
            }
            int cost = call.Get<int>("valueTwo");
            if ((int)call.User["hardCurrency"] < cost)
            {
                return Reply.Refused();
            }

            call.User["hardCurrency"] = (int)call.User["hardCurrency"] - cost;
            int definitionId = (int)slot["mapReward"]["rewardDefinitionId"];
            slot["mapReward"] = AccountStore.EmptyMapReward();
            return RewardReply(call.User, definitionId);
        }

        /// <summary>
        /// Body: {value: map slot id}; the quest counts one more bonus.
        /// </summary>
        private Reply AddQuestBonus(Call call)
        {
            JObject slot = FindMapSlot(call.User, call.Value("value"));
            if (slot == null)
            {
                return Reply.NotExisting();
            }

            slot["mapReward"]["bonusCounter"] = ((int?)slot["mapReward"]["bonusCounter"] ?? 0) + 1;
            return UserReply(call.User);
        }

        /// <summary>
        /// Body: BackendIAPData. No payment is ever verified: one failed result.
        /// </summary>
        private static Reply BuyIap(Call call)
        {
            return Reply.Of(new JObject
            {
                ["isTestPayment"] = false,
                ["resultList"] = new JArray(new JObject { ["error"] = true })
            });
        }
    }
}
