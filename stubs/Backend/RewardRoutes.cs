// Stand-in for the game's backend server: rewards, match results, quests and the shop (reward/, match/left, match/updatebossdamage, quest/, shop/).
using Newtonsoft.Json.Linq;

namespace SuperSpellSaga.Backend
{
    /// <summary>
    /// A reward, purchase or match result is answered in the reward result shape with the account:
    /// a reward the request names grants its RewardDefinition's reward list from the game's data
    /// (AccountGrants) and is marked collected where the account keeps that; a reward not (yet)
    /// there to collect is answered NotExisting. A shop package costs its data's price; a started
    /// quest runs for its reward's duration; a quest speed-up takes the cost its request sends.
    /// An online or area boss match's result is the room server's, handed over (MatchResults).
    /// Store purchases are unpaid (a failed result), and no season or event is kept.
    /// </summary>
    public partial class BackendServer
    {
        private void AddRewardRoutes()
        {
            routes["reward/match"] = MatchReward;
            routes["reward/offlinematch"] = OfflineMatchReward;
            routes["reward/collectachievementreward"] = call => RewardReply(call.User, Accounts.CollectAchievementReward(call.User, call.Value("value")));
            routes["reward/collectfriendbonus"] = CollectFriendBonus;
            routes["reward/collectidlereward"] = call => RewardReply(call.User, Accounts.CollectIdleReward(call.User));
            routes["reward/collectmapreward"] = CollectMapReward;
            routes["reward/collectwincountreward"] = call => RewardReply(call.User, Accounts.CollectWinCountReward(call.User));
            routes["match/left"] = LeftMatch;
            routes["match/updatebossdamage"] = UpdateBossDamage;
            routes["quest/start"] = StartQuest;
            routes["quest/speedup"] = SpeedUpQuest;
            routes["quest/adbonus"] = AddQuestBonus;
            routes["shop/buyiap"] = BuyIap;
            routes["shop/buypackage"] = BuyShopPackage;
            routes["shop/collectadreward"] = call => RewardReply(call.User, Accounts.CollectAdOffer(call.User, call.Get<int>("valueOne")));
            routes["shop/collectherokeys"] = CollectHeroKeys;
            routes["shop/getproducts"] = call => Reply.Of(new JObject { ["products"] = new JArray(), ["placement"] = new JObject() });
        }

        /// <summary>
        /// BackendMatchReward: the player's reward result (what was granted, or nothing), and the
        /// opponent reward's definition id and result (-1: none).
        /// </summary>
        private Reply MatchRewardReply(JObject user, JObject granted = null, int opponentRewardId = -1, JObject opponentReward = null)
        {
            granted = granted ?? new JObject { ["definitionId"] = 0 };
            granted["user"] = UserView(user);
            JObject reply = new JObject { ["rewards"] = granted, ["opponentRewardDefinitionId"] = opponentRewardId };
            if (opponentReward != null)
            {
                opponentReward["user"] = granted["user"];
                reply["opponentReward"] = opponentReward;
            }
            return Reply.Of(reply);
        }

        /// <summary>
        /// Body: BackendOfflineMatchResult; the match counts as played, won (the winner is the
        /// user's id) or lost (another winner; none: a draw); a win grants the win's reward (the
        /// area boss's for opponent type "AreaBoss").
        /// </summary>
        private Reply OfflineMatchReward(Call call)
        {
            JObject result = call.Get<JObject>("matchResult");
            string winnerId = result != null ? (string)result["winnerId"] : "";
            bool won = winnerId == (string)call.User["id"];
            Accounts.CountMatch(call.User, won, !won && !string.IsNullOrEmpty(winnerId));
            if (!won)
            {
                return MatchRewardReply(call.User);
            }
            return MatchRewardReply(call.User, Accounts.GrantWin(call.User, call.Value("opponentType") == "AreaBoss"));
        }

        /// <summary>
        /// The player left a match: this answer tells it (the game's LastMatchState.Left), once.
        /// </summary>
        private Reply LeftMatch(Call call)
        {
            JObject view = UserView(call.User);
            view["lastMatchState"] = 1;
            return Reply.Of(view);
        }

        /// <summary>
        /// Body: {value: shop package id}.
        /// </summary>
        private Reply BuyShopPackage(Call call)
        {
            JObject granted;
            AccountStore.Purchase purchase = Accounts.BuyShopPackage(call.User, call.Get<int>("value"), out granted);
            return PurchaseReply(call.User, purchase, granted);
        }

        /// <summary>
        /// The friend bonus once its score reaches an area's friend bonus reward's minimum and it
        /// is not collected: the reward of the highest minimum reached (as FriendBonusService
        /// reckons it) granted and marked collected, its cooldown (the reward's duration) running
        /// from now.
        /// </summary>
        private Reply CollectFriendBonus(Call call)
        {
            JObject friend = (JObject)call.User["friendObject"];
            int score = (int?)friend["friendBonusScore"] ?? 0;
            int rewardId = -1;
            foreach (int id in Accounts.AreaRewards(call.User, "FRIENDBONUS_REWARD"))
            {
                if (setup.Rewards[id].FriendBonusMinScore <= score && (rewardId < 0 || setup.Rewards[id].FriendBonusMinScore > setup.Rewards[rewardId].FriendBonusMinScore))
                {
                    rewardId = id;
                }
            }
            if ((bool?)friend["friendBonusCollected"] == true || rewardId < 0)
            {
                return Reply.NotExisting();
            }
            friend["friendBonusCollected"] = true;
            call.User[AccountStore.FRIEND_BONUS_SINCE] = AccountStore.Now();
            return RewardReply(call.User, Accounts.Grant(call.User, rewardId));
        }

        /// <summary>
        /// The area's free hero keys package: its reward granted, then its cooldown (the reward's
        /// duration) runs; while it runs the keys are NotExisting.
        /// </summary>
        private Reply CollectHeroKeys(Call call)
        {
            return RewardReply(call.User, Accounts.CollectHeroKeys(call.User));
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
        /// Body: {value: map slot id}; the slot's reward, once ready, is granted (a quest's with its
        /// bonus) and leaves the slot.
        /// </summary>
        private Reply CollectMapReward(Call call)
        {
            JObject slot = FindMapSlot(call.User, call.Value("value"));
            if (slot == null || !Accounts.RewardReady(call.User, slot))
            {
                return Reply.NotExisting();
            }

            JObject reward = (JObject)slot["mapReward"];
            slot["mapReward"] = AccountStore.EmptyMapReward();
            return RewardReply(call.User, Accounts.Grant(call.User, (int)reward["rewardDefinitionId"], Accounts.QuestBonus(call.User, reward)));
        }

        /// <summary>
        /// Body: {valueOne: map slot id, valueTwo: the heroes' definition ids, -1 for none}; the
        /// quest runs from now for its reward's duration; started while another runs, it costs the
        /// parallel price (refused as out of sync when the account cannot pay it).
        /// </summary>
        private Reply StartQuest(Call call)
        {
            JObject slot = FindMapSlot(call.User, call.Value("valueOne"));
            if (slot == null)
            {
                return Reply.NotExisting();
            }
            if (!Accounts.StartQuest(call.User, slot, call.Get<JArray>("valueTwo") ?? new JArray()))
            {
                return Reply.Error(409, null);
            }
            return UserReply(call.User);
        }

        /// <summary>
        /// Body: {valueOne: map slot id, valueTwo: the hard currency cost the game showed}; the cost
        /// is taken and the quest's reward is granted with its bonus, leaving the slot.
        /// </summary>
        private Reply SpeedUpQuest(Call call)
        {
            JObject slot = FindMapSlot(call.User, call.Value("valueOne"));
            if (slot == null)
            {
                return Reply.NotExisting();
            }
            int cost = call.Get<int>("valueTwo");
            if (!AccountStore.Charge(call.User, "hardCurrency", cost))
            {
                return Reply.Error(409, null);
            }

            JObject reward = (JObject)slot["mapReward"];
            slot["mapReward"] = AccountStore.EmptyMapReward();
            return RewardReply(call.User, Accounts.Grant(call.User, (int)reward["rewardDefinitionId"], Accounts.QuestBonus(call.User, reward)));
        }

        /// <summary>
        /// Body: {value: map slot id}; the quest counts one more bonus, and a running quest's first
        /// shortens it.
        /// </summary>
        private Reply AddQuestBonus(Call call)
        {
            JObject slot = FindMapSlot(call.User, call.Value("value"));
            if (slot == null)
            {
                return Reply.NotExisting();
            }

            Accounts.AddQuestBonus((JObject)slot["mapReward"]);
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
