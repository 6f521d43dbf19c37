// Stand-in for the game's backend server: its accounts, kept in memory.
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;

namespace SuperSpellSaga.Backend
{
    /// <summary>
    /// The accounts by user id, each held as the user object the backend sends (the field names of
    /// the game's BackendUser). Safe to use from several threads.
    /// </summary>
    public partial class AccountStore
    {
        private const string TAG_CHARACTERS = "0123456789ABCDEFGHJKLMNPQRSTUVWXYZ";
        private const int TAG_LENGTH = 8;

        private readonly Dictionary<string, JObject> users = new Dictionary<string, JObject>();
        private readonly NewPlayerSetup setup;
        private readonly Random random = new Random();

        public AccountStore(NewPlayerSetup setup)
        {
            this.setup = setup;
        }

        public int Count
        {
            get
            {
                lock (users)
                {
                    return users.Count;
                }
            }
        }

        /// <summary>
        /// Null when no account has the id.
        /// </summary>
        public JObject Find(string userId)
        {
            lock (users)
            {
                JObject user;
                return userId != null && users.TryGetValue(userId, out user) ? user : null;
            }
        }

        /// <summary>
        /// Null when no account has the player tag.
        /// </summary>
        public JObject FindByTag(string tag)
        {
            lock (users)
            {
                foreach (JObject user in users.Values)
                {
                    if ((string)user["tag"] == tag)
                    {
                        return user;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The accounts at this moment.
        /// </summary>
        public List<JObject> All()
        {
            lock (users)
            {
                return new List<JObject>(users.Values);
            }
        }

        public static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Returns the account with the id; an empty id, or one this server does not know (its
        /// accounts live only as long as it runs), gets a new account.
        /// </summary>
        public JObject Login(string userId)
        {
            lock (users)
            {
                JObject user = Find(userId);
                if (user == null)
                {
                    user = CreateUser(string.IsNullOrEmpty(userId) ? NewId() : userId);
                    users[(string)user["id"]] = user;
                }
                return user;
            }
        }

        private JObject CreateUser(string userId)
        {
            string tag = CreateTag();
            JObject hero = NewHero(setup.HeroDefinitionId);
            hero["active"] = true;
            JArray stats = new JArray();
            foreach (KeyValuePair<string, NewPlayerSetup.PlayerStat> stat in setup.PlayerStats)
            {
                stats.Add(new JObject { ["key"] = stat.Key, ["counter"] = stat.Value.InitValue, ["rewardCollected"] = 0 });
            }
            JObject score = new JObject
            {
                ["tag"] = tag,
                ["clanTag"] = "",
                ["name"] = setup.PlayerName,
                ["heroId"] = setup.HeroDefinitionId,
                ["skinId"] = setup.SkinDefinitionId,
                ["score"] = 0,
                ["hallOfFameScore"] = 0,
                ["seasonResults"] = new JArray()
            };
            JObject user = new JObject
            {
                ["id"] = userId,
                // The digits the matchmaking check (TierraDecryptor) parses; they sum to 0, which it
                // reads as a player not set apart, whatever the profile.
                ["hash"] = "00000",
                ["accountLevel"] = setup.AccountLevel,
                ["accountStatus"] = "DEFAULT",
                ["logLevel"] = setup.LogLevel,
                ["tag"] = tag,
                ["friendToken"] = NewId(),
                ["scoreObject"] = score,
                ["friendObject"] = new JObject { ["tag"] = tag, ["score"] = 0 },
                ["publicProfile"] = new JObject
                {
                    ["tag"] = tag,
                    ["clanTag"] = "",
                    ["createdAtTimestamp"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                    ["playerStatList"] = stats,
                    ["matchList"] = new JArray()
                },
                ["softCurrency"] = setup.SoftCurrency,
                ["hardCurrency"] = setup.HardCurrency,
                ["credits"] = setup.Credits,
                ["unlockTokens"] = setup.UnlockTokens,
                ["renamingTokens"] = setup.RenamingTokens,
                // Below 0: a new player, who starts in the tutorial (GameLoader).
                ["tutorialProgress"] = -1,
                ["asynchronousTutorialProgress"] = new JArray(),
                ["areaDefinitionId"] = setup.AreaDefinitionId,
                ["stageDefinitionId"] = setup.StageDefinitionId,
                ["nextHeroKeysTimeLeft"] = -1,
                // The win-count reward's time counts from now; idle-reward stacks grow from none
                // (both read through View).
                [WIN_COUNT_SINCE] = Now(),
                ["winCountRewardVictoryCount"] = 0,
                [IDLE_REWARD_SINCE] = Now(),
                ["currentIdleRewardStacks"] = 0,
                ["lastMatchState"] = 0,
                ["adOffers"] = AdOffers(),
                ["heroList"] = new JArray(hero),
                ["mapSlotList"] = new JArray(),
                ["boughtNonConsumableProducts"] = new JArray(),
                ["emotes"] = new JArray(setup.Emotes),
                ["selectedEmotes"] = new JArray(setup.Emotes),
                ["spellSharingData"] = new JObject()
            };
            EnterStage(user, setup.StageDefinitionId);
            return user;
        }

        /// <summary>
        /// The account is on the stage from now on, in the stage's area, and holds the stage's map
        /// slots besides those it has: a new slot carries its unlock reward, a quest not started
        /// (-1), any other reward running from now for its duration (ready, 0, when it has none).
        /// </summary>
        public void EnterStage(JObject user, int stageDefinitionId)
        {
            user["stageDefinitionId"] = stageDefinitionId;
            NewPlayerSetup.Stage stage;
            if (!setup.Stages.TryGetValue(stageDefinitionId, out stage))
            {
                return;
            }

            user["areaDefinitionId"] = stage.AreaDefinitionId;
            JArray slots = (JArray)user["mapSlotList"];
            foreach (NewPlayerSetup.MapSlot slot in stage.MapSlots)
            {
                bool held = false;
                foreach (JObject heldSlot in slots)
                {
                    held |= (int)heldSlot["mapSlotDefinitionId"] == slot.MapSlotDefinitionId;
                }
                if (held)
                {
                    continue;
                }

                JObject reward = EmptyMapReward();
                if (slot.RewardDefinitionId >= 0)
                {
                    int duration;
                    setup.RewardDurations.TryGetValue(slot.RewardDefinitionId, out duration);
                    reward["id"] = NewId();
                    reward["rewardDefinitionId"] = slot.RewardDefinitionId;
                    reward["areaDefinitionId"] = stage.AreaDefinitionId;
                    reward["timeLeft"] = -1;
                    reward["heroSlotList"] = new JArray(slot.HeroSlots);
                    if (!slot.Quest)
                    {
                        StartTimer(reward, duration);
                    }
                }
                slots.Add(new JObject { ["id"] = NewId(), ["mapSlotDefinitionId"] = slot.MapSlotDefinitionId, ["mapReward"] = reward });
            }
            KeepProgressStats(user);
        }

        /// <summary>
        /// The game reads a slot without a reward as one whose reward has an empty id.
        /// </summary>
        public static JObject EmptyMapReward()
        {
            return new JObject { ["id"] = "", ["heroSlotList"] = new JArray(), ["assignedHeroes"] = new JArray() };
        }

        /// <summary>
        /// A player tag: eight characters, unique among the accounts.
        /// </summary>
        private string CreateTag()
        {
            return CreateTag(candidate =>
            {
                bool taken = false;
                foreach (JObject user in users.Values)
                {
                    taken |= (string)user["tag"] == candidate;
                }
                return taken;
            });
        }

        /// <summary>
        /// A tag as players and clans have them: eight characters (the game shows them after a '#'), one
        /// that is not taken; a '#' in a link would end its query.
        /// </summary>
        public string CreateTag(Func<string, bool> isTaken)
        {
            while (true)
            {
                StringBuilder tag = new StringBuilder();
                for (int i = 0; i < TAG_LENGTH; i++)
                {
                    tag.Append(TAG_CHARACTERS[random.Next(TAG_CHARACTERS.Length)]);
                }

                string candidate = tag.ToString();
                if (!isTaken(candidate))
                {
                    return candidate;
                }
            }
        }
    }
}
