// Stand-in for the game's backend server: the live service's events (event/, reward/generateendgamereward), from its own content (Events.json).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace SuperSpellSaga.Backend
{
    /// <summary>
    /// The events are the live service's content, not the game's: Events.json beside the server
    /// holds them. "flareEvents" are the shop's events (a special offer names a shop package of the
    /// game's data by its definitionId, in the custom params the game reads), "events" the endgame's
    /// seasons (with the reward definition a season's end gives). Each runs from "start" to "end",
    /// in seconds from this server's start; an event is active within its time. A promotion is
    /// bought at its package's cost and gives its package's reward, as often as its maxPurchases
    /// (1 when not given, as the game reads it) for each account; a season's reward is generated
    /// once for each account in an endgame area, after the season's end, into a free map slot of
    /// its area.
    /// </summary>
    public partial class BackendServer
    {
        private readonly DateTime started = DateTime.UtcNow;
        private readonly Dictionary<string, int> promotionsBought = new Dictionary<string, int>();
        private readonly HashSet<string> seasonRewardsGenerated = new HashSet<string>();

        /// <summary>
        /// Events.json as read when the server was made; a test may change it before the game asks.
        /// </summary>
        public JObject Events { get; private set; }

        private void AddEventRoutes()
        {
            Events = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Backend", "Events.json")));
            routes["event/getflareevents"] = GetFlareEvents;
            routes["event/getactive"] = GetActiveEvents;
            routes["event/get"] = GetEvent;
            routes["event/buypromotion"] = BuyPromotion;
            routes["reward/generateendgamereward"] = GenerateEndgameReward;
        }

        private double Now => (DateTime.UtcNow - started).TotalSeconds;

        private static bool IsActive(JObject evt, double now)
        {
            return (double)evt["start"] <= now && now < (double)evt["end"];
        }

        private static JObject FindEvent(JToken events, string field, string id)
        {
            foreach (JObject evt in events)
            {
                if ((string)evt[field] == id)
                {
                    return evt;
                }
            }
            return null;
        }

        private static string CustomParam(JObject evt, string name)
        {
            foreach (JObject pair in evt["customParams"])
            {
                if ((string)pair["valueOne"] == name)
                {
                    return (string)pair["valueTwo"];
                }
            }
            return null;
        }

        private static int MaxPurchases(JObject offer)
        {
            string value = CustomParam(offer, "maxPurchases");
            return string.IsNullOrEmpty(value) ? 1 : int.Parse(value);
        }

        private int Bought(string userId, JObject offer)
        {
            int count;
            promotionsBought.TryGetValue(userId + "/" + offer["eventId"], out count);
            return count;
        }

        /// <summary>
        /// BackendGalbezoEventList: the shop's events active now that the account has not bought
        /// out, with the time they have left.
        /// </summary>
        private Reply GetFlareEvents(Call call)
        {
            double now = Now;
            JArray list = new JArray();
            foreach (JObject offer in Events["flareEvents"])
            {
                if (IsActive(offer, now) && Bought(call.UserId, offer) < MaxPurchases(offer))
                {
                    list.Add(new JObject
                    {
                        ["id"] = offer["id"],
                        ["eventId"] = offer["eventId"],
                        ["eventType"] = offer["eventType"],
                        ["placement"] = offer["placement"],
                        ["hasLifetime"] = true,
                        ["timeLeft"] = (double)offer["end"] - now,
                        ["customParams"] = offer["customParams"]
                    });
                }
            }
            return Reply.Of(new JObject { ["value"] = list });
        }

        /// <summary>
        /// BackendEvent: a season before its start is Scheduled, then Running until its end; after
        /// it the account's reward is pending until it is generated, then the season has Ended. The
        /// times are seconds until its start and its end (below 0 once past). No winner is reckoned
        /// (score -1).
        /// </summary>
        private JObject EventView(JObject season, string userId, double now)
        {
            double start = (double)season["start"];
            double end = (double)season["end"];
            string status = now < start ? "Scheduled" : now < end ? "Running"
                : seasonRewardsGenerated.Contains(userId + "/" + season["id"]) ? "Ended" : "RewardPending";
            return new JObject
            {
                ["id"] = season["id"],
                ["eventType"] = season["eventType"],
                ["eventStatus"] = status,
                ["month"] = season["month"],
                ["timeUntil"] = (int)Math.Ceiling(start - now),
                ["timeLeft"] = (int)Math.Ceiling(end - now),
                ["result"] = new JObject { ["winnerName"] = "", ["winnerScore"] = -1 }
            };
        }

        /// <summary>
        /// BackendEventList: the seasons that have not ended, and those whose reward is pending for
        /// the account.
        /// </summary>
        private Reply GetActiveEvents(Call call)
        {
            double now = Now;
            JArray list = new JArray();
            foreach (JObject season in Events["events"])
            {
                JObject view = EventView(season, call.UserId, now);
                if ((string)view["eventStatus"] != "Ended")
                {
                    list.Add(view);
                }
            }
            return Reply.Of(new JObject { ["value"] = list });
        }

        /// <summary>
        /// Body: {value: season id}; the season, whatever its time.
        /// </summary>
        private Reply GetEvent(Call call)
        {
            JObject season = FindEvent(Events["events"], "id", call.Value("value"));
            return season == null ? Reply.NotExisting() : Reply.Of(EventView(season, call.UserId, Now));
        }

        /// <summary>
        /// Body: {value: the promotion's eventId}: its package bought as shop/buypackage buys it.
        /// Outside its time the game hears TimedOut (it tells the offer has expired); bought out,
        /// AlreadyFullfilled.
        /// </summary>
        private Reply BuyPromotion(Call call)
        {
            JObject offer = FindEvent(Events["flareEvents"], "eventId", call.Value("value"));
            if (offer == null)
            {
                return Reply.NotExisting();
            }
            if (!IsActive(offer, Now))
            {
                return Reply.Error(400, "TimedOut");
            }
            if (Bought(call.UserId, offer) >= MaxPurchases(offer))
            {
                return Reply.Error(400, "AlreadyFullfilled");
            }

            JObject granted;
            string package = CustomParam(offer, "definitionId");
            AccountStore.Purchase purchase = Accounts.BuyShopPackage(call.User, string.IsNullOrEmpty(package) ? -1 : int.Parse(package), out granted);
            if (purchase == AccountStore.Purchase.Done)
            {
                promotionsBought[call.UserId + "/" + offer["eventId"]] = Bought(call.UserId, offer) + 1;
            }
            return PurchaseReply(call.User, purchase, granted);
        }

        /// <summary>
        /// Body: {value: season id}. Before the season's end the game hears NotYetReady (425); an
        /// account outside an endgame area, or whose reward is generated, is refused.
        /// </summary>
        private Reply GenerateEndgameReward(Call call)
        {
            JObject season = FindEvent(Events["events"], "id", call.Value("value"));
            if (season == null)
            {
                return Reply.NotExisting();
            }
            if (Now < (double)season["end"])
            {
                return Reply.Error(425, null);
            }
            string key = call.UserId + "/" + season["id"];
            NewPlayerSetup.Area area;
            JObject slot = FreeMapSlot(call.User);
            if (!setup.Areas.TryGetValue((int)call.User["areaDefinitionId"], out area) || !area.Endgame
                || seasonRewardsGenerated.Contains(key) || slot == null)
            {
                return Reply.Refused();
            }

            seasonRewardsGenerated.Add(key);
            AddSeasonResult(call.User, (string)season["id"]);
            slot["mapReward"] = new JObject
            {
                ["id"] = AccountStore.NewId(),
                ["rewardDefinitionId"] = season["rewardDefinitionId"],
                ["areaDefinitionId"] = call.User["areaDefinitionId"],
                ["seasonId"] = season["id"],
                ["timeLeft"] = 0,
                ["heroSlotList"] = new JArray(),
                ["assignedHeroes"] = new JArray()
            };
            return UserReply(call.User);
        }

        /// <summary>
        /// The account's result of the ended season (BackendSeasonResult), its reward generated: its
        /// score (victory points) then, its rank among the accounts by score and the share of them
        /// up to that rank; the hall of fame's score is the sum of its seasons' scores.
        /// </summary>
        private void AddSeasonResult(JObject user, string seasonId)
        {
            JObject score = (JObject)user["scoreObject"];
            List<JObject> accounts = Accounts.All();
            int rank = 1;
            accounts.ForEach(other => rank += (int)other["scoreObject"]["score"] > (int)score["score"] ? 1 : 0);
            ((JArray)score["seasonResults"]).Add(new JObject
            {
                ["seasonId"] = seasonId,
                ["rank"] = rank,
                ["score"] = score["score"],
                ["topXPercent"] = 100f * rank / accounts.Count,
                ["rewardGenerated"] = true
            });
            score["hallOfFameScore"] = (int)score["hallOfFameScore"] + (int)score["score"];
        }

        /// <summary>
        /// A map slot of the account's area that holds no reward, or null.
        /// </summary>
        private JObject FreeMapSlot(JObject user)
        {
            foreach (JObject slot in user["mapSlotList"])
            {
                bool inArea = false;
                foreach (NewPlayerSetup.Stage stage in setup.Stages.Values)
                {
                    inArea |= stage.AreaDefinitionId == (int)user["areaDefinitionId"]
                        && stage.MapSlots.Exists(mapSlot => mapSlot.MapSlotDefinitionId == (int)slot["mapSlotDefinitionId"]);
                }
                if (inArea && string.IsNullOrEmpty((string)slot["mapReward"]["id"]))
                {
                    return slot;
                }
            }
            return null;
        }
    }
}
