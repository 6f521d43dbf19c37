// Stand-in for the game's backend server: friends, public profiles, score lists and uploaded matches (social/, match/friendReplay, match/replay), kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Newtonsoft.Json.Linq;

namespace SuperSpellSaga.Backend
{
    /// <summary>
    /// Friendship goes both ways and is kept by account id: adding a player is a friend request,
    /// and the other player adding back accepts it. A friend is answered with the friend and score
    /// entries of its account as they are now. Uploaded matches are kept by id; a friend
    /// match also goes into both players' public profiles. A score list is the accounts' score
    /// entries, highest first.
    /// </summary>
    public partial class BackendServer
    {
        private const string HALL_OF_FAME_BOARD = "hallOfFame";

        /// <summary>
        /// The token the add-friend dialog sends with a typed tag: no token at all.
        /// </summary>
        private const string NO_FRIEND_TOKEN = "undefined";

        private readonly Dictionary<string, HashSet<string>> friends = new Dictionary<string, HashSet<string>>();
        private readonly Dictionary<string, HashSet<string>> friendRequests = new Dictionary<string, HashSet<string>>();
        private readonly Dictionary<string, JObject> matches = new Dictionary<string, JObject>();

        private void AddSocialRoutes()
        {
            routes["social/addfriend"] = AddFriend;
            routes["social/addfacebookfriends"] = AddFacebookFriends;
            routes["social/removefriend"] = RemoveFriend;
            routes["social/getfriendlist"] = call => Reply.Of(FriendList(call.User));
            routes["social/updatefriend"] = UpdateFriend;
            routes["social/getpublicprofile"] = GetPublicProfile;
            routes["social/gettopplayerlist"] = GetTopPlayerList;
            routes["social/getplayerlistbyscore"] = GetPlayerListByScore;
            routes["social/getmatch"] = GetMatch;
            routes["social/getrandommatch"] = GetRandomMatch;
            routes["match/friendReplay"] = AddFriendReplay;
            routes["match/replay"] = AddReplay;
        }

        private HashSet<string> FriendIds(JObject user)
        {
            return IdsOf(friends, user);
        }

        /// <summary>
        /// The accounts the user asked to be friends with, who have not asked back yet.
        /// </summary>
        private HashSet<string> RequestedIds(JObject user)
        {
            return IdsOf(friendRequests, user);
        }

        private static HashSet<string> IdsOf(Dictionary<string, HashSet<string>> idsByUser, JObject user)
        {
            HashSet<string> ids;
            if (!idsByUser.TryGetValue((string)user["id"], out ids))
            {
                ids = new HashSet<string>();
                idsByUser[(string)user["id"]] = ids;
            }
            return ids;
        }

        /// <summary>
        /// BackendFriendList: the friends' friend entries and, at the same index, their score entries.
        /// </summary>
        private JObject FriendList(JObject user)
        {
            JArray friendList = new JArray();
            JArray scoreList = new JArray();
            foreach (string id in FriendIds(user))
            {
                JObject friend = Accounts.Find(id);
                friendList.Add(friend["friendObject"].DeepClone());
                scoreList.Add(friend["scoreObject"].DeepClone());
            }
            return new JObject { ["friendList"] = friendList, ["scoreList"] = scoreList };
        }

        private void MakeFriends(JObject user, JObject friend)
        {
            FriendIds(user).Add((string)friend["id"]);
            FriendIds(friend).Add((string)user["id"]);
        }

        /// <summary>
        /// Body: {targetUserTag, targetUserToken}: the other player's tag, and the friend token its
        /// invite link carries ("undefined" for a typed tag, which carries none). A friend request;
        /// the other player's request back, if there is one, is accepted by it and both are friends.
        /// Answers {valueOne: the player's friend entry, valueTwo: its score entry}.
        /// </summary>
        private Reply AddFriend(Call call)
        {
            JObject friend = Accounts.FindByTag(call.Value("targetUserTag"));
            if (friend == null)
            {
                return Reply.NotExisting();
            }
            string token = call.Value("targetUserToken");
            if (token != NO_FRIEND_TOKEN && token != (string)friend["friendToken"])
            {
                return Reply.Error(400, "InvalidToken");
            }
            if (friend == call.User)
            {
                return Reply.Refused();
            }

            if (RequestedIds(friend).Remove((string)call.User["id"]))
            {
                MakeFriends(call.User, friend);
            }
            else if (!FriendIds(call.User).Contains((string)friend["id"]))
            {
                RequestedIds(call.User).Add((string)friend["id"]);
            }
            return Reply.Of(new JObject { ["valueOne"] = friend["friendObject"].DeepClone(), ["valueTwo"] = friend["scoreObject"].DeepClone() });
        }

        /// <summary>
        /// Body: {value: Facebook ids}; the accounts linked to them become friends. Answers the friend list.
        /// </summary>
        private Reply AddFacebookFriends(Call call)
        {
            List<string> facebookIds = call.Get<List<string>>("value") ?? new List<string>();
            foreach (JObject user in Accounts.All())
            {
                if (user != call.User && facebookIds.Contains((string)user["facebookId"] ?? (string)user["friendObject"]["facebookId"]))
                {
                    MakeFriends(call.User, user);
                }
            }
            return Reply.Of(FriendList(call.User));
        }

        /// <summary>
        /// Body: {value: the friend's tag}; a request either way goes too. Answers the user with
        /// the friend list left.
        /// </summary>
        private Reply RemoveFriend(Call call)
        {
            JObject friend = Accounts.FindByTag(call.Value("value"));
            if (friend == null)
            {
                return Reply.NotExisting();
            }

            FriendIds(call.User).Remove((string)friend["id"]);
            FriendIds(friend).Remove((string)call.User["id"]);
            RequestedIds(call.User).Remove((string)friend["id"]);
            RequestedIds(friend).Remove((string)call.User["id"]);
            return UserReply(call.User);
        }

        /// <summary>
        /// Body: BackendFriend with the Facebook id the player linked.
        /// </summary>
        private Reply UpdateFriend(Call call)
        {
            call.User["friendObject"]["facebookId"] = call.Value("facebookId");
            return Reply.Empty;
        }

        /// <summary>
        /// Body: {value: player tag}; answers {publicProfile, score, clan: name, member level, icon}.
        /// </summary>
        private Reply GetPublicProfile(Call call)
        {
            JObject user = Accounts.FindByTag(call.Value("value"));
            if (user == null)
            {
                return Reply.NotExisting();
            }

            JObject clan = ClanOf(user);
            return Reply.Of(new JObject
            {
                ["publicProfile"] = user["publicProfile"].DeepClone(),
                ["score"] = user["scoreObject"].DeepClone(),
                ["clan"] = clan == null ? null : new JObject
                {
                    ["name"] = clan["clanDisplayName"],
                    ["memberLevel"] = MemberOf(clan, user)["level"],
                    ["icon"] = clan["icon"].DeepClone()
                }
            });
        }

        /// <summary>
        /// Body: {value: [board, country (empty: all), limit]}.
        /// </summary>
        private Reply GetTopPlayerList(Call call)
        {
            List<string> values = call.Get<List<string>>("value") ?? new List<string>();
            string board = values.Count > 0 ? values[0] : "";
            string country = values.Count > 1 ? values[1] : "";
            int limit;
            int.TryParse(values.Count > 2 ? values[2] : "", out limit);
            return Reply.Of(new JObject { ["value"] = ScoreList(board, country, int.MinValue, int.MaxValue, limit) });
        }

        /// <summary>
        /// Body: BackendLeaderboardSettings {limit, min, max (numbers as text), board}.
        /// </summary>
        private Reply GetPlayerListByScore(Call call)
        {
            string board = call.Value("board") ?? "";
            int min = ParseBound(call.Value("min"), int.MinValue);
            int max = ParseBound(call.Value("max"), int.MaxValue);
            return Reply.Of(new JObject { ["value"] = ScoreList(board, "", min, max, call.Get<int>("limit")) });
        }

        private JArray ScoreList(string board, string country, int min, int max, int limit)
        {
            string scoreField = board == HALL_OF_FAME_BOARD ? "hallOfFameScore" : "score";
            List<JObject> scores = new List<JObject>();
            foreach (JObject user in Accounts.All())
            {
                JObject score = (JObject)user["scoreObject"].DeepClone();
                int value = (int)score[scoreField];
                if ((string.IsNullOrEmpty(country) || (string)score["country"] == country) && value >= min && value <= max)
                {
                    score["board"] = board;
                    scores.Add(score);
                }
            }
            scores.Sort((a, b) => ((int)b[scoreField]).CompareTo((int)a[scoreField]));
            return new JArray(scores.GetRange(0, Math.Min(Math.Max(0, limit), scores.Count)));
        }

        /// <summary>
        /// Body: {value: match id}.
        /// </summary>
        private Reply GetMatch(Call call)
        {
            JObject match;
            return matches.TryGetValue(call.Value("value") ?? "", out match) ? Reply.Of(match.DeepClone()) : Reply.NotExisting();
        }

        /// <summary>
        /// Body: {value: area id}; a kept match with both players whose first player was in that area.
        /// </summary>
        private Reply GetRandomMatch(Call call)
        {
            int areaId = call.Get<int>("value");
            JObject found = null;
            foreach (JObject match in matches.Values)
            {
                JToken playerOne = match["playerOne"];
                if (playerOne != null && playerOne.Type == JTokenType.Object && match["playerTwo"] != null && (int)playerOne["areaDefinitionId"] == areaId)
                {
                    found = match;
                }
            }
            return found != null ? Reply.Of(found.DeepClone()) : Reply.NotExisting();
        }

        /// <summary>
        /// Body: BackendFriendReplay {playerOneTag, playerTwoTag, matchResult, match}; the match is
        /// kept with the version that recorded its replay.
        /// </summary>
        private Reply AddFriendReplay(Call call)
        {
            JObject match = call.Get<JObject>("match");
            if (match == null || string.IsNullOrEmpty((string)match["id"]))
            {
                // A match without an id (one nobody can ask for) is not kept.
                return Reply.Empty;
            }

            match["matchResult"] = call.Value("matchResult") ?? (string)match["matchResult"];
            match["version"] = ReplayVersion((string)match["replay"]);
            matches[(string)match["id"]] = match;
            foreach (string tag in new[] { call.Value("playerOneTag"), call.Value("playerTwoTag") })
            {
                JObject player = Accounts.FindByTag(tag);
                if (player != null)
                {
                    ((JArray)player["publicProfile"]["matchList"]).Add(match.DeepClone());
                }
            }
            return Reply.Empty;
        }

        /// <summary>
        /// Body: {valueOne: match id, valueTwo: the serialized replay}; it joins the kept match of
        /// that id (or the room server's match of that id), or is kept on its own, with the version
        /// that recorded it.
        /// </summary>
        private Reply AddReplay(Call call)
        {
            string matchId = call.Value("valueOne");
            if (string.IsNullOrEmpty(matchId))
            {
                return Reply.Empty;
            }

            JObject match;
            if (!matches.TryGetValue(matchId, out match))
            {
                match = RoomServerMatch(matchId) ?? new JObject { ["id"] = matchId };
                matches[matchId] = match;
            }
            match["replay"] = call.Value("valueTwo");
            match["version"] = ReplayVersion(call.Value("valueTwo"));
            return Reply.Empty;
        }

        /// <summary>
        /// The game version that recorded a serialized replay (MatchReplay.Serialize: Base64 of the
        /// GZip of its binary form, MatchReplaySerializer's, which begins with the replay's id and
        /// version, each a length-prefixed string).
        /// </summary>
        private static string ReplayVersion(string replay)
        {
            using (BinaryReader reader = new BinaryReader(new GZipStream(new MemoryStream(Convert.FromBase64String(replay)), CompressionMode.Decompress)))
            {
                reader.ReadString();
                return reader.ReadString();
            }
        }
    }
}
