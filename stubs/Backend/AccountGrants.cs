// Stand-in for the game's backend server: what changes an account by the game's data (rewards granted, packages bought, heroes, the area and stage chain, timers read).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace SuperSpellSaga.Backend
{
    /// <summary>
    /// The account changes a request or cheat asks for, reckoned from the game's data in the setup.
    /// A reward grants its reward list: each entry with its chance, an amount between its min and
    /// max (whole numbers, max included, as the game's own match reward draws them), a definition
    /// it names chosen by the weights it gives (the account's spells or heroes alike where it names
    /// none). Times are the machine's clock; stored times are kept under names the view leaves out.
    /// </summary>
    public partial class AccountStore
    {
        private const string WIN_COUNT_SINCE = "_winCountSince";
        private const string IDLE_REWARD_SINCE = "_idleRewardSince";
        private const string STARTED = "_startedAt";
        private const string DURATION = "_duration";
        private const string HERO_KEYS_SINCE = "_heroKeysSince";
        public const string FRIEND_BONUS_SINCE = "_friendBonusSince";
        private const string HERO_RUNES = "_heroRunes";

        public enum Purchase { Done, NotExisting, CannotPay }

        /// <summary>Seconds since 1970, by the machine's clock.</summary>
        public static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// The account as the game reads it, at this moment: a copy with the win-count time passed,
        /// the idle-reward stacks and time left, the friend bonus's cooldown (its reward's duration
        /// from its collection) and each running map reward's time left reckoned
        /// from the stored times, which the copy leaves out.
        /// </summary>
        public JObject View(JObject user)
        {
            JObject view = (JObject)user.DeepClone();
            long now = Now();
            view["winCountRewardTimePassed"] = (int)Math.Min(int.MaxValue, now - ((long?)user[WIN_COUNT_SINCE] ?? now));
            view["currentIdleRewardStacks"] = IdleRewardStacks(user, out int timeLeft);
            view["nextIdleRewardTimeLeft"] = timeLeft;
            foreach (JObject slot in view["mapSlotList"])
            {
                JObject reward = slot["mapReward"] as JObject;
                if (reward != null && reward[STARTED] != null)
                {
                    reward["timeLeft"] = (int)Math.Max(0, (int)reward[DURATION] - (now - (long)reward[STARTED]));
                }
            }
            if (user[HERO_KEYS_SINCE] != null)
            {
                view["nextHeroKeysTimeLeft"] = (int)Math.Max(0, HeroKeysCooldown(user) - (now - (long)user[HERO_KEYS_SINCE]));
            }
            NewPlayerSetup.Reward friendBonus;
            if (user[FRIEND_BONUS_SINCE] != null && setup.Rewards.TryGetValue(AreaReward(user, "FRIENDBONUS_REWARD"), out friendBonus))
            {
                view["friendObject"]["friendBonusTimeLeft"] = (int)Math.Max(0, friendBonus.Duration - (now - (long)user[FRIEND_BONUS_SINCE]));
            }
            foreach (JObject offer in view["adOffers"])
            {
                if (offer[STARTED] != null)
                {
                    offer["timeLeft"] = (int)Math.Max(0, (int)offer[DURATION] - (now - (long)offer[STARTED]));
                }
            }
            Strip(view);
            return view;
        }

        private static void Strip(JToken token)
        {
            if (token is JObject obj)
            {
                foreach (JProperty property in new List<JProperty>(obj.Properties()))
                {
                    if (property.Name.StartsWith("_"))
                    {
                        property.Remove();
                    }
                    else
                    {
                        Strip(property.Value);
                    }
                }
            }
            else if (token is JArray array)
            {
                foreach (JToken item in array)
                {
                    Strip(item);
                }
            }
        }

        /// <summary>
        /// The idle-reward stacks: one more each full duration of the area's idle-reward package's
        /// reward since the last change, up to the game's most; the seconds to the next one (0 when full).
        /// </summary>
        private int IdleRewardStacks(JObject user, out int timeLeft)
        {
            int stacks = (int?)user["currentIdleRewardStacks"] ?? 0;
            timeLeft = 0;
            int duration = IdleRewardDuration(user);
            if (duration <= 0 || stacks >= setup.IdleRewardMaxStacks)
            {
                return Math.Min(stacks, setup.IdleRewardMaxStacks);
            }

            long passed = Now() - ((long?)user[IDLE_REWARD_SINCE] ?? Now());
            stacks = (int)Math.Min(setup.IdleRewardMaxStacks, stacks + passed / duration);
            timeLeft = stacks < setup.IdleRewardMaxStacks ? (int)(duration - passed % duration) : 0;
            return stacks;
        }

        private int IdleRewardDuration(JObject user)
        {
            NewPlayerSetup.Reward reward = IdleReward(user);
            return reward != null ? reward.Duration : 0;
        }

        private NewPlayerSetup.Reward IdleReward(JObject user)
        {
            NewPlayerSetup.Area area;
            NewPlayerSetup.ShopPackage package;
            NewPlayerSetup.Reward reward;
            return setup.Areas.TryGetValue((int)user["areaDefinitionId"], out area) && setup.ShopPackages.TryGetValue(area.IdleRewardPackageId, out package)
                && setup.Rewards.TryGetValue(package.RewardDefinitionId, out reward) ? reward : null;
        }

        /// <summary>
        /// The idle-reward stacks from now on (their time counts anew).
        /// </summary>
        public void SetIdleRewardStacks(JObject user, int stacks)
        {
            user["currentIdleRewardStacks"] = Math.Max(0, Math.Min(setup.IdleRewardMaxStacks, stacks));
            user[IDLE_REWARD_SINCE] = Now();
        }

        /// <summary>
        /// Takes one idle-reward stack and grants the package's reward; null when none is stacked.
        /// </summary>
        public JObject CollectIdleReward(JObject user)
        {
            int stacks = IdleRewardStacks(user, out int timeLeft);
            NewPlayerSetup.Area area;
            NewPlayerSetup.ShopPackage package;
            if (stacks < 1 || !setup.Areas.TryGetValue((int)user["areaDefinitionId"], out area) || !setup.ShopPackages.TryGetValue(area.IdleRewardPackageId, out package))
            {
                return null;
            }

            // The stack being filled keeps its time: it started that many seconds before now.
            int duration = IdleRewardDuration(user);
            user["currentIdleRewardStacks"] = stacks - 1;
            user[IDLE_REWARD_SINCE] = Now() - (stacks < setup.IdleRewardMaxStacks ? duration - timeLeft : 0);
            return Grant(user, package.RewardDefinitionId);
        }

        /// <summary>
        /// The area's free hero keys package's reward, or null.
        /// </summary>
        private NewPlayerSetup.Reward HeroKeysReward(JObject user, out int rewardId)
        {
            NewPlayerSetup.Area area;
            NewPlayerSetup.ShopPackage package;
            NewPlayerSetup.Reward reward;
            rewardId = setup.Areas.TryGetValue((int)user["areaDefinitionId"], out area) && setup.ShopPackages.TryGetValue(area.HeroKeysPackageId, out package)
                ? package.RewardDefinitionId : -1;
            return setup.Rewards.TryGetValue(rewardId, out reward) ? reward : null;
        }

        /// <summary>The free hero keys' cooldown: their package's reward duration (none: 0).</summary>
        private int HeroKeysCooldown(JObject user)
        {
            NewPlayerSetup.Reward reward = HeroKeysReward(user, out _);
            return reward != null ? Math.Max(0, reward.Duration) : 0;
        }

        /// <summary>
        /// The area's free hero keys once their cooldown is over: the package's reward granted, the
        /// cooldown running from now; else null.
        /// </summary>
        public JObject CollectHeroKeys(JObject user)
        {
            if ((int)View(user)["nextHeroKeysTimeLeft"] > 0)
            {
                return null;
            }
            HeroKeysReward(user, out int rewardId);
            user[HERO_KEYS_SINCE] = Now();
            return Grant(user, rewardId);
        }

        /// <summary>
        /// The free hero keys can be collected again (-1: as never collected).
        /// </summary>
        public static void ResetHeroKeys(JObject user)
        {
            user.Remove(HERO_KEYS_SINCE);
            user["nextHeroKeysTimeLeft"] = -1;
        }

        /// <summary>
        /// The ad offers a new account holds: one for each ad-offer package of the data, its reward,
        /// ready (0 s left).
        /// </summary>
        private JArray AdOffers()
        {
            JArray offers = new JArray();
            foreach (NewPlayerSetup.ShopPackage package in setup.ShopPackages.Values)
            {
                if (package.Type == "AdOffer" && package.RewardDefinitionId >= 0)
                {
                    offers.Add(new JObject { ["rewardDefinitionId"] = package.RewardDefinitionId, ["timeLeft"] = 0 });
                }
            }
            return offers;
        }

        /// <summary>
        /// The ad offer at that index once ready: its reward granted, then it waits its reward's
        /// duration; else null.
        /// </summary>
        public JObject CollectAdOffer(JObject user, int index)
        {
            JArray offers = (JArray)user["adOffers"];
            if (index < 0 || index >= offers.Count || (int)View(user)["adOffers"][index]["timeLeft"] > 0)
            {
                return null;
            }
            JObject offer = (JObject)offers[index];
            NewPlayerSetup.Reward reward;
            StartTimer(offer, setup.Rewards.TryGetValue((int)offer["rewardDefinitionId"], out reward) ? reward.Duration : 0);
            return Grant(user, (int)offer["rewardDefinitionId"]);
        }

        /// <summary>
        /// Every ad offer is ready again.
        /// </summary>
        public static void ResetAdOffers(JObject user)
        {
            foreach (JObject offer in user["adOffers"])
            {
                StartTimer(offer, 0);
            }
        }

        /// <summary>
        /// The win-count reward: its time passed and victories set, as if it began that many
        /// seconds ago.
        /// </summary>
        public void SetWinCount(JObject user, int timePassed, int victories)
        {
            user[WIN_COUNT_SINCE] = Now() - timePassed;
            user["winCountRewardVictoryCount"] = victories;
        }

        /// <summary>
        /// The win-count reward once the game's rule lets it be collected (its time passed and
        /// victories): the area's win-count reward granted, the count begun anew; else null.
        /// </summary>
        public JObject CollectWinCountReward(JObject user)
        {
            long passed = Now() - ((long?)user[WIN_COUNT_SINCE] ?? Now());
            int rewardId = AreaReward(user, "WIN_COUNT_REWARD");
            if (passed < setup.WinCountCooldown || (int)user["winCountRewardVictoryCount"] < setup.WinCountRequiredWins || rewardId < 0)
            {
                return null;
            }

            SetWinCount(user, 0, 0);
            return Grant(user, rewardId);
        }

        /// <summary>
        /// A won match: the win-count reward counts one victory and the MatchWon stat one more.
        /// </summary>
        public void CountWin(JObject user)
        {
            user["winCountRewardVictoryCount"] = ((int?)user["winCountRewardVictoryCount"] ?? 0) + 1;
            IncreaseStat(user, "MatchWon", 1);
        }

        /// <summary>
        /// A finished match: MatchPlayed one more; a win counts as CountWin does, a loss MatchLost
        /// one more (a draw is neither).
        /// </summary>
        public void CountMatch(JObject user, bool won, bool lost)
        {
            IncreaseStat(user, "MatchPlayed", 1);
            if (won)
            {
                CountWin(user);
            }
            if (lost)
            {
                IncreaseStat(user, "MatchLost", 1);
            }
        }

        /// <summary>
        /// A won match's reward, as the game's own match reward shapes it: one of the area's match
        /// rewards (for the area boss, the area's boss rewards) chosen by their weights, and the
        /// game's stage points; the account's victory points (its score) rise by as many; one of the
        /// area's ad chests, chosen by their weights, goes into a free map slot that accepts ad
        /// chests. Then the account moves on along the data's chain: a won area boss fight to the
        /// next area's first stage (<see cref="NextArea"/>), its stage points and boss damage anew;
        /// a win that brings the stage points to the stage's Points on a stage before its area's
        /// last to the next stage (<see cref="NextStage"/>), its stage points anew. Nothing moves at
        /// the chain's end.
        /// </summary>
        public JObject GrantWin(JObject user, bool areaBoss)
        {
            JObject result = Grant(user, ChooseAreaReward(user, areaBoss ? "MATCH_REWARD_AREA_BOSS" : "MATCH_REWARD"));
            int adChest = ChooseAreaReward(user, "AD_REWARD_CHEST");
            if (adChest >= 0)
            {
                PlaceMapReward(user, adChest, false);
            }
            Add(user, result, "stagePoints", setup.MatchStagePoints);
            user["scoreObject"]["score"] = (int)user["scoreObject"]["score"] + setup.MatchStagePoints;
            if (areaBoss && NextArea(user))
            {
                user["stagePoints"] = 0;
                user["areaBossDamage"] = 0;
            }
            else if (!areaBoss && StageReached(user) && NextStage(user))
            {
                user["stagePoints"] = 0;
            }
            return result;
        }

        /// <summary>
        /// The account's stage is one before its area's last, and its stage points reach the
        /// stage's Points.
        /// </summary>
        private bool StageReached(JObject user)
        {
            NewPlayerSetup.Area area;
            NewPlayerSetup.Stage stage;
            int stageId = (int)user["stageDefinitionId"];
            if (!setup.Areas.TryGetValue((int)user["areaDefinitionId"], out area) || !setup.Stages.TryGetValue(stageId, out stage))
            {
                return false;
            }
            int index = area.StageIds.IndexOf(stageId);
            return index >= 0 && index + 1 < area.StageIds.Count && ((int?)user["stagePoints"] ?? 0) >= stage.Points;
        }

        /// <summary>
        /// The stat's counter goes up by the amount (a stat the account lacks is added).
        /// </summary>
        public void IncreaseStat(JObject user, string key, int amount)
        {
            JObject stat = Stat(user, key);
            stat["counter"] = (int)stat["counter"] + amount;
        }

        /// <summary>
        /// The stat's counter and collected rewards are set (a stat the account lacks is added).
        /// </summary>
        public void SetStat(JObject user, string key, int counter, int rewardCollected)
        {
            JObject stat = Stat(user, key);
            stat["counter"] = counter;
            stat["rewardCollected"] = rewardCollected;
        }

        private static JObject Stat(JObject user, string key)
        {
            JObject stat = FindStat(user, key);
            if (stat == null)
            {
                stat = new JObject { ["key"] = key, ["counter"] = 0, ["rewardCollected"] = 0 };
                ((JArray)user["publicProfile"]["playerStatList"]).Add(stat);
            }
            return stat;
        }

        /// <summary>
        /// The stats of what the account has reached, as it holds it now: AreaUnlocked the areas up to
        /// its own along the data's chain, StageUnlocked the stages up to its own, HeroUnlocked its heroes.
        /// </summary>
        private void KeepProgressStats(JObject user)
        {
            int areas = 0;
            int stages = 0;
            bool reached = false;
            for (int id = setup.FirstAreaId; !reached && setup.Areas.ContainsKey(id); id = setup.Areas[id].NextAreaId)
            {
                areas++;
                foreach (int stageId in setup.Areas[id].StageIds)
                {
                    if (!reached)
                    {
                        stages++;
                        reached = stageId == (int)user["stageDefinitionId"];
                    }
                }
            }
            if (reached)
            {
                Stat(user, "AreaUnlocked")["counter"] = areas;
                Stat(user, "StageUnlocked")["counter"] = stages;
            }
            Stat(user, "HeroUnlocked")["counter"] = ((JArray)user["heroList"]).Count;
        }

        private static JObject FindStat(JObject user, string key)
        {
            foreach (JObject stat in user["publicProfile"]["playerStatList"])
            {
                if ((string)stat["key"] == key)
                {
                    return stat;
                }
            }
            return null;
        }

        /// <summary>
        /// The stat's next milestone reward, once its counter has reached the milestone: granted
        /// and marked collected; else null.
        /// </summary>
        public JObject CollectAchievementReward(JObject user, string key)
        {
            JObject stat = FindStat(user, key);
            NewPlayerSetup.PlayerStat definition;
            if (stat == null || !setup.PlayerStats.TryGetValue(key, out definition))
            {
                return null;
            }
            int next = (int)stat["rewardCollected"];
            if (next >= definition.MilestoneCounters.Count || (int)stat["counter"] < definition.MilestoneCounters[next])
            {
                return null;
            }

            stat["rewardCollected"] = next + 1;
            return Grant(user, definition.MilestoneRewards[next]);
        }

        /// <summary>
        /// The first reward of the account's area with that condition type (EConditionType name),
        /// -1 for none.
        /// </summary>
        public int AreaReward(JObject user, string conditionType)
        {
            List<int> rewards = AreaRewards(user, conditionType);
            return rewards.Count > 0 ? rewards[0] : -1;
        }

        /// <summary>
        /// One of the area's rewards with that condition type, chosen by their weights; -1 for none.
        /// </summary>
        public int ChooseAreaReward(JObject user, string conditionType)
        {
            List<int> rewards = AreaRewards(user, conditionType);
            return rewards.Count > 0 ? rewards[Choose(rewards.ConvertAll(id => setup.Rewards[id].Weight))] : -1;
        }

        public List<int> AreaRewards(JObject user, string conditionType)
        {
            List<int> rewards = new List<int>();
            NewPlayerSetup.Area area;
            if (setup.Areas.TryGetValue((int)user["areaDefinitionId"], out area))
            {
                rewards = area.RewardIds.FindAll(id => setup.Rewards[id].ConditionType == conditionType);
            }
            return rewards;
        }

        /// <summary>
        /// Pays for the shop package in its currency and grants its reward (the reward result,
        /// without the user, in <paramref name="result"/>). Free packages cost nothing; a package
        /// the store or an ad pays for is not bought this way (NotExisting); an account that cannot
        /// pay keeps what it has.
        /// </summary>
        public Purchase BuyShopPackage(JObject user, int shopPackageId, out JObject result)
        {
            result = null;
            NewPlayerSetup.ShopPackage package;
            if (!setup.ShopPackages.TryGetValue(shopPackageId, out package))
            {
                return Purchase.NotExisting;
            }
            string currency = package.PaymentType == "SoftCurrency" ? "softCurrency" : package.PaymentType == "HardCurrency" ? "hardCurrency" : null;
            if (currency == null && package.PaymentType != "Free")
            {
                return Purchase.NotExisting;
            }
            if (currency != null && !Charge(user, currency, package.Amount))
            {
                return Purchase.CannotPay;
            }

            result = Grant(user, package.RewardDefinitionId);
            return Purchase.Done;
        }

        /// <summary>
        /// Takes the amount of the currency (the account's field: softCurrency, hardCurrency,
        /// credits, unlockTokens); false, and nothing taken, when the account holds less.
        /// </summary>
        public static bool Charge(JObject user, string currency, int amount)
        {
            if ((int)user[currency] < amount)
            {
                return false;
            }
            user[currency] = (int)user[currency] - amount;
            return true;
        }

        /// <summary>
        /// Grants the reward definition's reward list to the account, each amount raised by the
        /// bonus share (a quest's, QuestBonus) and rounded; answers the reward result
        /// (BackendRewardResult without the user): the definition id and what was granted.
        /// </summary>
        public JObject Grant(JObject user, int rewardDefinitionId, float bonus = 0f)
        {
            JObject result = new JObject
            {
                ["definitionId"] = Math.Max(0, rewardDefinitionId),
                ["spellSlotRewardsList"] = new JArray(),
                ["heroDefinitionIdToRunesList"] = new JArray(),
                ["heroDefinitionIdToKeyAmount"] = new JArray(),
                ["skinFragments"] = new JArray(),
                ["mapSlotIdToMapRewardDefinitionIdList"] = new JArray()
            };
            NewPlayerSetup.Reward reward;
            if (!setup.Rewards.TryGetValue(rewardDefinitionId, out reward))
            {
                return result;
            }

            foreach (NewPlayerSetup.RewardItem item in reward.Items)
            {
                if (random.NextDouble() >= item.Chance)
                {
                    continue;
                }
                int amount = (int)Math.Floor(item.Min + random.NextDouble() * (Math.Max(item.Min, item.Max) + 1 - item.Min));
                GrantItem(user, item, (int)Math.Round(amount * (1f + bonus)), result);
            }
            return result;
        }

        private void GrantItem(JObject user, NewPlayerSetup.RewardItem item, int amount, JObject result)
        {
            NewPlayerSetup.Defined defined = item.Defined.Count > 0 ? item.Defined[Choose(item.Defined.ConvertAll(d => d.Weight))] : null;
            switch (item.Type)
            {
                case "SOFT_CURRENCY":
                    Add(user, result, "softCurrency", amount);
                    break;
                case "HARD_CURRENCY":
                    Add(user, result, "hardCurrency", amount);
                    break;
                case "CREDITS":
                    Add(user, result, "credits", amount);
                    break;
                case "UNLOCK_TOKENS":
                    Add(user, result, "unlockTokens", amount);
                    break;
                case "STAGE_POINTS":
                    Add(user, result, "stagePoints", amount);
                    break;
                case "PREMIUM_SCORE":
                    user["premiumScore"] = ((int?)user["premiumScore"] ?? 0) + amount;
                    break;
                case "SPELL_POINTS":
                    GrantSpellPoints(user, defined, amount, item.Convertible, result);
                    break;
                case "HERO_RUNES":
                case "HERO_KEYS":
                {
                    JObject hero = defined != null && defined.Kind == "Hero" ? FindHeroByDefinition(user, defined.Id) : ActiveHero(user);
                    if (hero == null && item.Type == "HERO_RUNES" && defined != null && defined.Kind == "Hero")
                    {
                        hero = KeepRunes(user, defined.Id, amount);
                        if (hero != null)
                        {
                            ((JArray)result["heroDefinitionIdToRunesList"]).Add(new JObject { ["valueOne"] = hero["heroDefinitionId"], ["valueTwo"] = amount });
                        }
                        break;
                    }
                    if (hero != null)
                    {
                        string field = item.Type == "HERO_RUNES" ? "runes" : "keys";
                        hero[field] = ((int?)hero[field] ?? 0) + amount;
                        ((JArray)result[item.Type == "HERO_RUNES" ? "heroDefinitionIdToRunesList" : "heroDefinitionIdToKeyAmount"])
                            .Add(new JObject { ["valueOne"] = hero["heroDefinitionId"], ["valueTwo"] = amount });
                    }
                    break;
                }
                case "SKIN_FRAGMENT":
                    if (defined != null && defined.Kind == "Skin" && FindHeroByDefinition(user, defined.HeroId) != null)
                    {
                        AddSkinFragments(FindHeroByDefinition(user, defined.HeroId), defined.Id, amount);
                        ((JArray)result["skinFragments"]).Add(new JObject { ["heroId"] = defined.HeroId, ["skinId"] = defined.Id, ["amount"] = amount });
                    }
                    break;
                case "MAP_REWARD":
                    JObject slot = defined != null && defined.Kind == "Reward" ? PlaceMapReward(user, defined.Id, false) : null;
                    if (slot != null)
                    {
                        ((JArray)result["mapSlotIdToMapRewardDefinitionIdList"]).Add(new JObject { ["valueOne"] = slot["mapSlotDefinitionId"], ["valueTwo"] = defined.Id });
                    }
                    break;
            }
        }

        /// <summary>
        /// Runes of a playable hero the account does not hold are kept; once they reach the runes
        /// the hero's data asks, those are spent: the account holds the hero with the runes left
        /// over, and the hero is answered (else null).
        /// </summary>
        private JObject KeepRunes(JObject user, int heroDefinitionId, int amount)
        {
            NewPlayerSetup.Hero definition;
            if (!setup.Heroes.TryGetValue(heroDefinitionId, out definition))
            {
                return null;
            }
            if (user[HERO_RUNES] == null)
            {
                user[HERO_RUNES] = new JObject();
            }
            JObject kept = (JObject)user[HERO_RUNES];
            int runes = ((int?)kept[heroDefinitionId.ToString()] ?? 0) + amount;
            kept[heroDefinitionId.ToString()] = runes;
            if (runes < definition.RunesToUnlock)
            {
                return null;
            }

            kept.Remove(heroDefinitionId.ToString());
            UnlockHero(user, heroDefinitionId);
            JObject hero = FindHeroByDefinition(user, heroDefinitionId);
            hero["runes"] = runes - definition.RunesToUnlock;
            return hero;
        }

        private static void Add(JObject user, JObject result, string field, int amount)
        {
            user[field] = ((int?)user[field] ?? 0) + amount;
            result[field] = ((int?)result[field] ?? 0) + amount;
        }

        /// <summary>
        /// The points go to one unlocked spell: of the spell or hero the entry names, else of any
        /// hero the account holds; convertible where the reward's data allows it.
        /// </summary>
        private void GrantSpellPoints(JObject user, NewPlayerSetup.Defined defined, int amount, bool convertible, JObject result)
        {
            List<KeyValuePair<JObject, JObject>> spells = new List<KeyValuePair<JObject, JObject>>();
            foreach (JObject hero in user["heroList"])
            {
                if (defined != null && defined.Kind == "Hero" && (int)hero["heroDefinitionId"] != defined.Id)
                {
                    continue;
                }
                foreach (JObject spell in hero["spellTree"]["spellSlotList"])
                {
                    if ((int)spell["level"] >= 1 && (defined == null || defined.Kind != "Spell" || (int)spell["spellDefinitionId"] == defined.Id))
                    {
                        spells.Add(new KeyValuePair<JObject, JObject>(hero, spell));
                    }
                }
            }
            if (spells.Count == 0)
            {
                return;
            }

            KeyValuePair<JObject, JObject> chosen = spells[random.Next(spells.Count)];
            chosen.Value["spellPoints"] = (int)chosen.Value["spellPoints"] + amount;
            ((JArray)result["spellSlotRewardsList"]).Add(new JObject
            {
                ["heroDefinitionId"] = chosen.Key["heroDefinitionId"],
                ["spellSlotDefinitionId"] = chosen.Value["spellSlotDefinitionId"],
                ["spellPoints"] = amount,
                ["convertible"] = convertible
            });
        }

        /// <summary>
        /// An index by the weights (all alike where none is above 0).
        /// </summary>
        private int Choose(List<int> weights)
        {
            int total = 0;
            weights.ForEach(weight => total += Math.Max(0, weight));
            if (total == 0)
            {
                return random.Next(weights.Count);
            }
            int pick = random.Next(total);
            for (int i = 0; i < weights.Count; i++)
            {
                pick -= Math.Max(0, weights[i]);
                if (pick < 0)
                {
                    return i;
                }
            }
            return weights.Count - 1;
        }

        /// <summary>
        /// The reward goes into the first map slot of the account's area that holds none (an ad
        /// chest: of those that accept ad chests): a quest not started, any other reward ready
        /// (<paramref name="ready"/>) or running its duration. Null when every slot is taken.
        /// </summary>
        public JObject PlaceMapReward(JObject user, int rewardDefinitionId, bool ready)
        {
            NewPlayerSetup.Reward reward;
            NewPlayerSetup.Area area;
            if (!setup.Rewards.TryGetValue(rewardDefinitionId, out reward) || !setup.Areas.TryGetValue((int)user["areaDefinitionId"], out area))
            {
                return null;
            }
            foreach (JObject slot in user["mapSlotList"])
            {
                if (!string.IsNullOrEmpty((string)slot["mapReward"]["id"]) || !InArea(area, (int)slot["mapSlotDefinitionId"])
                    || reward.ConditionType == "AD_REWARD_CHEST" && !AcceptsAdChests((int)slot["mapSlotDefinitionId"]))
                {
                    continue;
                }
                bool quest = reward.ConditionType == "QUEST";
                JObject placed = new JObject
                {
                    ["id"] = NewId(),
                    ["rewardDefinitionId"] = rewardDefinitionId,
                    ["areaDefinitionId"] = user["areaDefinitionId"],
                    ["timeLeft"] = quest ? -1 : 0,
                    ["heroSlotList"] = new JArray(reward.HeroSlots),
                    ["assignedHeroes"] = new JArray()
                };
                if (!quest && !ready)
                {
                    StartTimer(placed, reward.Duration);
                }
                slot["mapReward"] = placed;
                return slot;
            }
            return null;
        }

        private bool AcceptsAdChests(int mapSlotDefinitionId)
        {
            foreach (NewPlayerSetup.Stage stage in setup.Stages.Values)
            {
                if (stage.MapSlots.Exists(slot => slot.MapSlotDefinitionId == mapSlotDefinitionId && slot.AcceptsAdChests))
                {
                    return true;
                }
            }
            return false;
        }

        private bool InArea(NewPlayerSetup.Area area, int mapSlotDefinitionId)
        {
            foreach (int stageId in area.StageIds)
            {
                if (setup.Stages[stageId].MapSlots.Exists(slot => slot.MapSlotDefinitionId == mapSlotDefinitionId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The quest in the slot runs from now for its reward's duration with those heroes; a quest
        /// started while another runs costs the data's parallel-quest price in hard currency (false,
        /// nothing changed, when the account cannot pay it).
        /// </summary>
        public bool StartQuest(JObject user, JObject slot, JArray heroes)
        {
            JObject reward = (JObject)slot["mapReward"];
            NewPlayerSetup.Reward definition;
            setup.Rewards.TryGetValue((int)reward["rewardDefinitionId"], out definition);
            bool running = false;
            JObject view = View(user);
            foreach (JObject other in view["mapSlotList"])
            {
                running |= (string)other["id"] != (string)slot["id"] && other["mapReward"]["assignedHeroes"] is JArray assigned && assigned.Count > 0
                    && (int)other["mapReward"]["timeLeft"] > 0;
            }
            if (running && !Charge(user, "hardCurrency", definition != null ? definition.ParallelQuestPrice : 0))
            {
                return false;
            }

            StartTimer(reward, definition != null ? definition.Duration : 0);
            reward["assignedHeroes"] = heroes;
            return true;
        }

        /// <summary>
        /// The map reward runs from now for the duration (none: ready at once).
        /// </summary>
        public static void StartTimer(JObject reward, int duration)
        {
            reward["timeLeft"] = Math.Max(0, duration);
            reward[DURATION] = Math.Max(0, duration);
            reward[STARTED] = Now();
        }

        /// <summary>
        /// One more ad bonus of the quest; the first takes the game's quest ad bonus share of a
        /// running quest's duration off its time (the game counts the bonus once, whatever the count).
        /// </summary>
        public void AddQuestBonus(JObject reward)
        {
            int bonuses = (int?)reward["bonusCounter"] ?? 0;
            reward["bonusCounter"] = bonuses + 1;
            if (bonuses == 0 && reward[DURATION] != null)
            {
                reward[DURATION] = (int)reward[DURATION] - (int)((int)reward[DURATION] * setup.QuestAdBonus);
            }
        }

        /// <summary>
        /// The quest's bonus share as the game reckons it (MapRewardService.GetQuestSupportBonus):
        /// each support hero's (after the first) level times the game's support slot bonus a level,
        /// and the quest ad bonus once a bonus is counted.
        /// </summary>
        public float QuestBonus(JObject user, JObject reward)
        {
            float bonus = ((int?)reward["bonusCounter"] ?? 0) > 0 ? setup.QuestAdBonus : 0f;
            JArray heroes = reward["assignedHeroes"] as JArray;
            for (int i = 1; heroes != null && i < heroes.Count; i++)
            {
                JObject hero = FindHeroByDefinition(user, (int)heroes[i]);
                bonus += hero != null ? (int)hero["level"] * setup.QuestSupportBonusPerLevel : 0f;
            }
            return bonus;
        }

        /// <summary>
        /// Every started quest is done from now on.
        /// </summary>
        public static void FinishQuests(JObject user)
        {
            foreach (JObject slot in user["mapSlotList"])
            {
                JObject reward = (JObject)slot["mapReward"];
                if (reward[STARTED] != null && ((JArray)reward["assignedHeroes"]).Count > 0)
                {
                    reward[STARTED] = Now() - (int)reward[DURATION];
                }
            }
        }

        /// <summary>
        /// True once the slot's reward can be collected: a quest started and run its time, any
        /// other reward with no time left.
        /// </summary>
        public bool RewardReady(JObject user, JObject slot)
        {
            foreach (JObject viewed in View(user)["mapSlotList"])
            {
                if ((string)viewed["id"] == (string)slot["id"])
                {
                    return (int)viewed["mapReward"]["timeLeft"] == 0;
                }
            }
            return false;
        }

        /// <summary>
        /// A hero of that definition as a new account holds the start hero: level 1, its default
        /// skin, its spell tree with the slots of a default slot unlocked at their start level.
        /// </summary>
        public JObject NewHero(int heroDefinitionId)
        {
            NewPlayerSetup.Hero definition;
            List<NewPlayerSetup.StartSpell> slots = setup.StartSpells;
            int skinId = setup.SkinDefinitionId;
            int treeId = setup.SpellTreeDefinitionId;
            if (setup.Heroes.TryGetValue(heroDefinitionId, out definition))
            {
                slots = definition.Spells;
                skinId = definition.DefaultSkinId;
                treeId = definition.SpellTreeDefinitionId;
            }
            JArray spells = new JArray();
            foreach (NewPlayerSetup.StartSpell spell in slots)
            {
                spells.Add(new JObject
                {
                    ["id"] = NewId(),
                    ["spellSlotDefinitionId"] = spell.SpellSlotDefinitionId,
                    ["spellDefinitionId"] = spell.SpellDefinitionId,
                    ["spentSpellPoints"] = 0,
                    ["spellPoints"] = 0,
                    ["level"] = spell.Level,
                    ["slotIndex"] = spell.SlotIndex
                });
            }
            return new JObject
            {
                ["id"] = NewId(),
                ["heroDefinitionId"] = heroDefinitionId,
                ["skinDefinitionId"] = skinId,
                ["level"] = 1,
                ["xp"] = 0,
                ["elo"] = 0,
                ["skillElo"] = 0,
                ["active"] = false,
                ["runes"] = 0,
                ["keys"] = 0,
                ["highestReachedRank"] = 0,
                ["skinIds"] = new JArray(skinId),
                ["skinIdToFragments"] = new JArray(),
                ["spellTree"] = new JObject
                {
                    ["id"] = NewId(),
                    ["spellTreeDefinitionId"] = treeId,
                    ["spellSlotList"] = spells
                }
            };
        }

        /// <summary>
        /// The account holds the playable hero from now on (false for a hero the data does not have).
        /// </summary>
        public bool UnlockHero(JObject user, int heroDefinitionId)
        {
            if (!setup.Heroes.ContainsKey(heroDefinitionId))
            {
                return false;
            }
            if (FindHeroByDefinition(user, heroDefinitionId) == null)
            {
                ((JArray)user["heroList"]).Add(NewHero(heroDefinitionId));
                KeepProgressStats(user);
            }
            return true;
        }

        /// <summary>
        /// Every spell of the hero's tree is held, at least at level 1.
        /// </summary>
        public void UnlockSpells(JObject hero)
        {
            NewPlayerSetup.Hero definition;
            if (setup.Heroes.TryGetValue((int)hero["heroDefinitionId"], out definition))
            {
                JArray held = (JArray)hero["spellTree"]["spellSlotList"];
                foreach (NewPlayerSetup.StartSpell slot in definition.Spells)
                {
                    bool found = false;
                    foreach (JObject spell in held)
                    {
                        found |= (int)spell["spellSlotDefinitionId"] == slot.SpellSlotDefinitionId;
                    }
                    if (!found)
                    {
                        held.Add(new JObject
                        {
                            ["id"] = NewId(), ["spellSlotDefinitionId"] = slot.SpellSlotDefinitionId, ["spellDefinitionId"] = slot.SpellDefinitionId,
                            ["spentSpellPoints"] = 0, ["spellPoints"] = 0, ["level"] = 1, ["slotIndex"] = -1
                        });
                    }
                }
            }
            foreach (JObject spell in hero["spellTree"]["spellSlotList"])
            {
                spell["level"] = Math.Max(1, (int)spell["level"]);
            }
        }

        /// <summary>
        /// The hero holds the skin (false for a skin that is not the hero's in the data).
        /// </summary>
        public bool UnlockSkin(JObject hero, int skinId)
        {
            NewPlayerSetup.Hero definition;
            if (!setup.Heroes.TryGetValue((int)hero["heroDefinitionId"], out definition) || !definition.Skins.ContainsKey(skinId))
            {
                return false;
            }
            JArray skins = (JArray)hero["skinIds"];
            if (!new List<int>(skins.Values<int>()).Contains(skinId))
            {
                skins.Add(skinId);
            }
            return true;
        }

        /// <summary>The skins of the hero in the data.</summary>
        public IEnumerable<int> Skins(JObject hero)
        {
            NewPlayerSetup.Hero definition;
            return setup.Heroes.TryGetValue((int)hero["heroDefinitionId"], out definition) ? definition.Skins.Keys : new int[0];
        }

        /// <summary>
        /// Buys that many fragments of the hero's skin for credits at the skin's price per fragment.
        /// </summary>
        public Purchase BuySkinFragments(JObject user, JObject hero, int skinId, int amount, out JObject result)
        {
            result = null;
            NewPlayerSetup.Hero definition;
            NewPlayerSetup.Skin skin;
            if (hero == null || amount < 1 || !setup.Heroes.TryGetValue((int)hero["heroDefinitionId"], out definition) || !definition.Skins.TryGetValue(skinId, out skin))
            {
                return Purchase.NotExisting;
            }
            if (!Charge(user, "credits", amount * skin.PricePerFragment))
            {
                return Purchase.CannotPay;
            }

            AddSkinFragments(hero, skinId, amount);
            result = Grant(user, -1);
            ((JArray)result["skinFragments"]).Add(new JObject { ["heroId"] = hero["heroDefinitionId"], ["skinId"] = skinId, ["amount"] = amount });
            return Purchase.Done;
        }

        /// <summary>
        /// The hero holds that many more fragments of the skin; a skin whose fragments reach the
        /// number it asks is the hero's from then on.
        /// </summary>
        private void AddSkinFragments(JObject hero, int skinId, int amount)
        {
            JArray fragments = (JArray)hero["skinIdToFragments"];
            JObject held = null;
            foreach (JObject pair in fragments)
            {
                held = (int)pair["skinId"] == skinId ? pair : held;
            }
            if (held == null)
            {
                held = new JObject { ["skinId"] = skinId, ["fragments"] = 0 };
                fragments.Add(held);
            }
            held["fragments"] = (int)held["fragments"] + amount;

            NewPlayerSetup.Hero definition;
            NewPlayerSetup.Skin skin;
            if (setup.Heroes.TryGetValue((int)hero["heroDefinitionId"], out definition) && definition.Skins.TryGetValue(skinId, out skin)
                && (int)held["fragments"] >= skin.RequiredFragments)
            {
                UnlockSkin(hero, skinId);
            }
        }

        public static JObject FindHeroByDefinition(JObject user, int heroDefinitionId)
        {
            foreach (JObject hero in user["heroList"])
            {
                if ((int)hero["heroDefinitionId"] == heroDefinitionId)
                {
                    return hero;
                }
            }
            return null;
        }

        public static JObject ActiveHero(JObject user)
        {
            foreach (JObject hero in user["heroList"])
            {
                if ((bool?)hero["active"] == true)
                {
                    return hero;
                }
            }
            return null;
        }

        /// <summary>
        /// The account moves to the first stage of the next area in the data's chain (false at its end).
        /// </summary>
        public bool NextArea(JObject user)
        {
            NewPlayerSetup.Area area;
            NewPlayerSetup.Area next;
            if (!setup.Areas.TryGetValue((int)user["areaDefinitionId"], out area) || !setup.Areas.TryGetValue(area.NextAreaId, out next) || next.StageIds.Count == 0)
            {
                return false;
            }
            EnterStage(user, next.StageIds[0]);
            return true;
        }

        /// <summary>
        /// The account moves to the next stage of its area, past the last one to the next area's first.
        /// </summary>
        public bool NextStage(JObject user)
        {
            NewPlayerSetup.Area area;
            if (!setup.Areas.TryGetValue((int)user["areaDefinitionId"], out area))
            {
                return false;
            }
            int index = area.StageIds.IndexOf((int)user["stageDefinitionId"]);
            if (index >= 0 && index + 1 < area.StageIds.Count)
            {
                EnterStage(user, area.StageIds[index + 1]);
                return true;
            }
            return NextArea(user);
        }

        /// <summary>
        /// The account is on the last stage of its area with the stage points that stage asks, so
        /// the area boss can be fought.
        /// </summary>
        public bool UnlockBossStage(JObject user)
        {
            NewPlayerSetup.Area area;
            if (!setup.Areas.TryGetValue((int)user["areaDefinitionId"], out area) || area.StageIds.Count == 0)
            {
                return false;
            }
            int last = area.StageIds[area.StageIds.Count - 1];
            EnterStage(user, last);
            user["stagePoints"] = Math.Max((int?)user["stagePoints"] ?? 0, setup.Stages[last].Points);
            return true;
        }

        /// <summary>
        /// The account moves to the first endgame area of the chain (false when the data has none).
        /// </summary>
        public bool UnlockEndgame(JObject user)
        {
            for (int id = setup.FirstAreaId; setup.Areas.ContainsKey(id); id = setup.Areas[id].NextAreaId)
            {
                if (setup.Areas[id].Endgame && setup.Areas[id].StageIds.Count > 0)
                {
                    EnterStage(user, setup.Areas[id].StageIds[0]);
                    return true;
                }
            }
            return false;
        }
    }
}
