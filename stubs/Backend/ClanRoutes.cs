// Stand-in for the game's backend server: clans, their members and the spell points shared in them (clan/), kept in memory.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace SuperSpellSaga.Backend
{
    /// <summary>
    /// A clan is kept with its settings and its members (account id, member level 0 to 3, 3 the
    /// leader, the open spell point request); it is answered in the game's BackendClan shape, each
    /// member with the score entry of its account as it is now and the clan's score the sum of
    /// theirs. A clan whose last member leaves is gone. The join rules are those the game shows
    /// errors for: full (30), closed, private without its token, score below the required one.
    /// A spell point request asks for the request size of the game's data (the member's area,
    /// the spell's category); its duration is not game data and the stand-in keeps no expiry: the
    /// request stays open until its owner collects it.
    /// </summary>
    public partial class BackendServer
    {
        private const int MAX_CLAN_MEMBERS = 30;
        private const int LEADER_LEVEL = 3;
        private const int STATUS_CLOSED = 2;
        private const int STATUS_PRIVATE = 1;

        private readonly Dictionary<string, JObject> clans = new Dictionary<string, JObject>();

        private void AddClanRoutes()
        {
            routes["clan/create"] = CreateClan;
            routes["clan/find"] = FindClans;
            routes["clan/get"] = GetClan;
            routes["clan/gettopclans"] = GetTopClans;
            routes["clan/join"] = JoinClan;
            routes["clan/leave"] = LeaveClan;
            routes["clan/modify"] = ModifyClan;
            routes["clan/setmemberlevel"] = SetClanMemberLevel;
            routes["clan/requestspellpoints"] = RequestSpellPoints;
            routes["clan/sharespellpoints"] = ShareSpellPoints;
            routes["clan/collectspellpoints"] = CollectSpellPoints;
        }

        private JObject ClanOf(JObject user)
        {
            foreach (JObject clan in clans.Values)
            {
                if (MemberOf(clan, user) != null)
                {
                    return clan;
                }
            }
            return null;
        }

        private static JObject MemberOf(JObject clan, JObject user)
        {
            foreach (JObject member in clan["members"])
            {
                if ((string)member["userId"] == (string)user["id"])
                {
                    return member;
                }
            }
            return null;
        }

        /// <summary>
        /// The clan as the game reads it; a search result carries the member count only.
        /// </summary>
        private JObject ClanView(JObject clan, bool withMembers)
        {
            JArray memberList = new JArray();
            int score = 0;
            foreach (JObject member in clan["members"])
            {
                JObject user = Accounts.Find((string)member["userId"]);
                score += (int)user["scoreObject"]["score"];
                memberList.Add(new JObject
                {
                    ["tag"] = user["tag"],
                    ["scoreObject"] = user["scoreObject"].DeepClone(),
                    ["level"] = member["level"],
                    ["spellPointRequest"] = member["spellPointRequest"].DeepClone()
                });
            }

            JObject view = new JObject();
            foreach (string field in new[] { "tag", "token", "clanDisplayName", "description", "createdAtTimestamp", "clanStatus", "clanRegion", "requiredScore", "icon", "memberVersion" })
            {
                view[field] = clan[field].DeepClone();
            }
            view["score"] = score;
            view["memberCount"] = memberList.Count;
            view["memberList"] = withMembers ? memberList : null;
            return view;
        }

        private void AddMember(JObject clan, JObject user, int level)
        {
            ((JArray)clan["members"]).Add(new JObject { ["userId"] = user["id"], ["level"] = level, ["spellPointRequest"] = null });
            clan["memberVersion"] = (int)clan["memberVersion"] + 1;
            SetClanTag(user, (string)clan["tag"]);
        }

        private void RemoveMember(JObject clan, JObject member)
        {
            member.Remove();
            clan["memberVersion"] = (int)clan["memberVersion"] + 1;
            SetClanTag(Accounts.Find((string)member["userId"]), "");
            if (((JArray)clan["members"]).Count == 0)
            {
                clans.Remove((string)clan["tag"]);
            }
        }

        private static void SetClanTag(JObject user, string tag)
        {
            user["scoreObject"]["clanTag"] = tag;
            user["publicProfile"]["clanTag"] = tag;
        }

        /// <summary>
        /// The settings of BackendClanModifyData: icon, description, region (kept when none),
        /// required score, status (kept when below 0).
        /// </summary>
        private static void ApplyClanSettings(JObject clan, JToken settings)
        {
            if (settings == null || settings.Type != JTokenType.Object)
            {
                return;
            }
            if (settings["icon"] != null && settings["icon"].Type == JTokenType.Object)
            {
                clan["icon"] = settings["icon"].DeepClone();
            }
            clan["description"] = (string)settings["description"] ?? "";
            if (!string.IsNullOrEmpty((string)settings["region"]))
            {
                clan["clanRegion"] = settings["region"];
            }
            clan["requiredScore"] = settings.Value<int?>("requiredScore") ?? 0;
            int status = settings.Value<int?>("status") ?? -1;
            if (status >= 0)
            {
                clan["clanStatus"] = status;
            }
        }

        /// <summary>
        /// Body: {valueOne: clan name, valueTwo: the clan's settings}; the creator is its leader.
        /// </summary>
        private Reply CreateClan(Call call)
        {
            string name = call.Value("valueOne");
            if (string.IsNullOrWhiteSpace(name))
            {
                return Reply.Error(400, "InvalidCharacters");
            }
            if (ClanOf(call.User) != null)
            {
                return Reply.Refused();
            }
            // The data's creation cost in soft currency; the game checks it before it asks, so a
            // refusal means its account differs from the server's.
            if (!AccountStore.Charge(call.User, "softCurrency", setup.ClanCreationCost))
            {
                return Reply.Error(409, null);
            }

            JObject clan = new JObject
            {
                ["tag"] = Accounts.CreateTag(clans.ContainsKey),
                ["token"] = AccountStore.NewId(),
                ["clanDisplayName"] = name,
                ["description"] = "",
                ["createdAtTimestamp"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                ["clanStatus"] = 0,
                ["clanRegion"] = "",
                ["requiredScore"] = 0,
                ["icon"] = new JObject { ["emblemId"] = -1, ["gemId"] = -1, ["iconId"] = -1, ["gradientId"] = -1 },
                ["memberVersion"] = 0,
                ["members"] = new JArray()
            };
            ApplyClanSettings(clan, call.Body["valueTwo"]);
            clans[(string)clan["tag"]] = clan;
            AddMember(clan, call.User, LEADER_LEVEL);
            return Reply.Of(ClanView(clan, true));
        }

        /// <summary>
        /// Body: BackendClanFilter {name (part of the clan name, any case), region, minScore,
        /// minMember, maxMember (numbers as text, unset for no bound), joinable}.
        /// </summary>
        private Reply FindClans(Call call)
        {
            string name = call.Value("name") ?? "";
            string region = call.Value("region");
            int minScore = ParseBound(call.Value("minScore"), int.MinValue);
            int minMember = ParseBound(call.Value("minMember"), 0);
            int maxMember = ParseBound(call.Value("maxMember"), MAX_CLAN_MEMBERS);
            bool joinable = call.Get<bool>("joinable");

            JArray found = new JArray();
            foreach (JObject clan in clans.Values)
            {
                JObject view = ClanView(clan, false);
                int members = (int)view["memberCount"];
                if (((string)clan["clanDisplayName"]).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0
                    && (string.IsNullOrEmpty(region) || (string)clan["clanRegion"] == region)
                    && (int)view["score"] >= minScore
                    && members >= minMember && members <= maxMember
                    && (!joinable || ((int)clan["clanStatus"] != STATUS_CLOSED && members < MAX_CLAN_MEMBERS)))
                {
                    found.Add(view);
                }
            }
            return Reply.Of(new JObject { ["value"] = found });
        }

        private static int ParseBound(string value, int none)
        {
            int bound;
            return int.TryParse(value, out bound) ? bound : none;
        }

        /// <summary>
        /// Body: {valueOne: clan tag, valueTwo: the member version the game holds}; answers the clan
        /// with its members.
        /// </summary>
        private Reply GetClan(Call call)
        {
            JObject clan;
            return clans.TryGetValue(call.Value("valueOne") ?? "", out clan) ? Reply.Of(ClanView(clan, true)) : Reply.NotExisting();
        }

        /// <summary>
        /// Body: {value: how many}; the clans by score, highest first.
        /// </summary>
        private Reply GetTopClans(Call call)
        {
            List<JObject> views = new List<JObject>();
            foreach (JObject clan in clans.Values)
            {
                views.Add(ClanView(clan, false));
            }
            views.Sort((a, b) => ((int)b["score"]).CompareTo((int)a["score"]));
            int limit = Math.Max(0, call.Get<int>("value"));
            return Reply.Of(new JObject { ["value"] = new JArray(views.GetRange(0, Math.Min(limit, views.Count))) });
        }

        /// <summary>
        /// Body: {clanTag, token}; the token admits to a private clan.
        /// </summary>
        private Reply JoinClan(Call call)
        {
            JObject clan;
            if (!clans.TryGetValue(call.Value("clanTag") ?? "", out clan))
            {
                return Reply.NotExisting();
            }
            if (ClanOf(call.User) != null)
            {
                return Reply.Refused();
            }
            if (((JArray)clan["members"]).Count >= MAX_CLAN_MEMBERS)
            {
                return Reply.Error(400, "ClanFull");
            }
            if ((int)clan["clanStatus"] == STATUS_CLOSED)
            {
                return Reply.Error(400, "ClanClosed");
            }
            if ((int)clan["clanStatus"] == STATUS_PRIVATE && call.Value("token") != (string)clan["token"])
            {
                return Reply.Error(400, "InvalidToken");
            }
            if ((int)call.User["scoreObject"]["score"] < (int)clan["requiredScore"])
            {
                return Reply.Error(400, "ScoreTooLow");
            }

            AddMember(clan, call.User, 0);
            return Reply.Of(ClanView(clan, true));
        }

        private Reply LeaveClan(Call call)
        {
            JObject clan = ClanOf(call.User);
            if (clan == null)
            {
                return Reply.Error(400, "NoClanMember");
            }
            RemoveMember(clan, MemberOf(clan, call.User));
            return Reply.Empty;
        }

        /// <summary>
        /// Body: BackendClanModifyData, for the member's own clan.
        /// </summary>
        private Reply ModifyClan(Call call)
        {
            JObject clan = ClanOf(call.User);
            if (clan == null)
            {
                return Reply.Error(400, "NoClanMember");
            }
            ApplyClanSettings(clan, call.Body);
            return Reply.Empty;
        }

        /// <summary>
        /// Body: {valueOne: new level (-1: out of the clan), valueTwo: member tag}. Handing over the
        /// leader's level makes the one who hands it over level 2, as the game shows it.
        /// </summary>
        private Reply SetClanMemberLevel(Call call)
        {
            JObject clan = ClanOf(call.User);
            JObject target = Accounts.FindByTag(call.Value("valueTwo"));
            JObject member = clan != null && target != null ? MemberOf(clan, target) : null;
            if (member == null)
            {
                return Reply.Error(400, "NoClanMember");
            }

            int level = call.Get<int>("valueOne");
            if (level < 0)
            {
                RemoveMember(clan, member);
                return Reply.Empty;
            }
            if (level == LEADER_LEVEL)
            {
                MemberOf(clan, call.User)["level"] = LEADER_LEVEL - 1;
            }
            member["level"] = level;
            return Reply.Empty;
        }

        /// <summary>
        /// Body: {valueOne: hero id, valueTwo: spell slot definition id}; the member's open request.
        /// </summary>
        private Reply RequestSpellPoints(Call call)
        {
            JObject clan = ClanOf(call.User);
            if (clan == null)
            {
                return Reply.Error(400, "NoClanMember");
            }
            JObject hero = FindHero(call.User, call.Value("valueOne"));
            int slotId = call.Get<int>("valueTwo");
            JObject spell = hero != null ? FindSpell(hero, s => (int)s["spellSlotDefinitionId"] == slotId) : null;
            if (spell == null)
            {
                return Reply.NotExisting();
            }
            Dictionary<int, int> sizes;
            int size = 0;
            if (setup.SpellPointRequestSizes.TryGetValue((int)call.User["areaDefinitionId"], out sizes))
            {
                sizes.TryGetValue((int)spell["spellDefinitionId"], out size);
            }

            MemberOf(clan, call.User)["spellPointRequest"] = new JObject
            {
                ["heroId"] = hero["heroDefinitionId"],
                ["spellSlotId"] = slotId,
                ["requestedSpellPoints"] = size,
                ["receivedSpellPoints"] = 0,
                ["timeLeft"] = int.MaxValue,
                ["creationDate"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            };
            return Reply.Of(ClanView(clan, true));
        }

        /// <summary>
        /// Body: {valueOne: tag of the member who asked, valueTwo: points}; the points leave the
        /// sharer's spell of that slot and wait in the request until its owner collects them. What
        /// the sharer earns is the real server's rate, not given here.
        /// </summary>
        private Reply ShareSpellPoints(Call call)
        {
            JObject clan = ClanOf(call.User);
            JObject target = Accounts.FindByTag(call.Value("valueOne"));
            JObject member = clan != null && target != null ? MemberOf(clan, target) : null;
            if (member == null)
            {
                return Reply.Error(400, "NoClanMember");
            }
            JToken request = member["spellPointRequest"];
            if (request == null || request.Type != JTokenType.Object)
            {
                return Reply.NotExisting();
            }

            int amount = call.Get<int>("valueTwo");
            if ((int)request["receivedSpellPoints"] + amount > (int)request["requestedSpellPoints"])
            {
                return Reply.Error(400, "AlreadyFullfilled");
            }
            int slotId = (int)request["spellSlotId"];
            foreach (JObject hero in call.User["heroList"])
            {
                JObject spell = (int)hero["heroDefinitionId"] == (int)request["heroId"] ? FindSpell(hero, s => (int)s["spellSlotDefinitionId"] == slotId) : null;
                if (spell != null)
                {
                    spell["spellPoints"] = Math.Max(0, (int)spell["spellPoints"] - amount);
                }
            }
            request["receivedSpellPoints"] = (int)request["receivedSpellPoints"] + amount;
            return RewardReply(call.User);
        }

        /// <summary>
        /// The points shared into the member's request go to that spell, and come back as a spell
        /// point reward; the request ends, as the game's collect ends it.
        /// </summary>
        private Reply CollectSpellPoints(Call call)
        {
            JObject clan = ClanOf(call.User);
            if (clan == null)
            {
                return Reply.Error(400, "NoClanMember");
            }

            JArray rewards = new JArray();
            JObject member = MemberOf(clan, call.User);
            JToken request = member["spellPointRequest"];
            if (request != null && request.Type == JTokenType.Object)
            {
                int points = (int)request["receivedSpellPoints"];
                int slotId = (int)request["spellSlotId"];
                foreach (JObject hero in call.User["heroList"])
                {
                    JObject spell = (int)hero["heroDefinitionId"] == (int)request["heroId"] ? FindSpell(hero, s => (int)s["spellSlotDefinitionId"] == slotId) : null;
                    if (spell != null && points > 0)
                    {
                        spell["spellPoints"] = (int)spell["spellPoints"] + points;
                        rewards.Add(new JObject { ["heroDefinitionId"] = request["heroId"], ["spellSlotDefinitionId"] = slotId, ["spellPoints"] = points, ["convertible"] = false });
                    }
                }
                member["spellPointRequest"] = null;
            }

            return Reply.Of(new JObject { ["definitionId"] = 0, ["user"] = UserView(call.User), ["spellSlotRewardsList"] = rewards });
        }
    }
}
