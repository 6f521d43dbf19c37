// Stand-in for the game's backend server: an online or area boss match's result, as the room server hands it over, and its reward (reward/match).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace SuperSpellSaga.Backend
{
    /// <summary>
    /// The room server hands each finished match over (<see cref="KeepMatchResult"/>, from its own
    /// thread); each player's account counts it at that player's next request: played, won (the
    /// win count and MatchWon) or lost, a draw played only. The winner's reward/match for that
    /// match grants the win's reward once (<see cref="AccountStore.GrantWin"/>), and the opponent
    /// reward its opponent's level earns.
    /// </summary>
    public partial class BackendServer
    {
        private readonly Dictionary<string, MatchResult> matchResults = new Dictionary<string, MatchResult>();

        private class MatchResult
        {
            public string WinnerId;
            public bool Draw;
            public bool AreaBoss;
            public bool Rewarded;
            /// <summary>The match as the room server keeps it (id, matchType, matchResult, playerOne, playerTwo), or null.</summary>
            public JObject Match;
            /// <summary>The players whose accounts have not counted the match yet.</summary>
            public HashSet<string> Uncounted;
        }

        /// <summary>
        /// A finished match of the room server: its players' user ids, the winner's (null for a
        /// draw or the bot's win), whether it was a draw and whether it was against the area boss,
        /// and the match itself (JSON: id, matchType, matchResult, playerOne, playerTwo; null when
        /// the room server does not hold its players), which its uploaded replay joins.
        /// </summary>
        public void KeepMatchResult(string matchId, IEnumerable<string> playerIds, string winnerId, bool draw, bool areaBoss, string match)
        {
            lock (matchResults)
            {
                matchResults[matchId] = new MatchResult { WinnerId = winnerId, Draw = draw, AreaBoss = areaBoss, Uncounted = new HashSet<string>(playerIds), Match = match == null ? null : JObject.Parse(match) };
            }
        }

        /// <summary>
        /// The match of that id as the room server handed it over, or null.
        /// </summary>
        private JObject RoomServerMatch(string matchId)
        {
            lock (matchResults)
            {
                MatchResult result;
                return matchResults.TryGetValue(matchId, out result) && result.Match != null ? (JObject)result.Match.DeepClone() : null;
            }
        }

        /// <summary>
        /// The account counts each kept match of its player it has not counted yet.
        /// </summary>
        private void CountMatchResults(JObject user)
        {
            string userId = (string)user["id"];
            lock (matchResults)
            {
                foreach (MatchResult result in matchResults.Values)
                {
                    if (result.Uncounted.Remove(userId))
                    {
                        Accounts.CountMatch(user, result.WinnerId == userId, !result.Draw && result.WinnerId != userId);
                    }
                }
            }
        }

        /// <summary>
        /// Body: {value: match id}. The match's winner gets the win's reward, once, and the opponent
        /// reward its match earns (<see cref="OpponentReward"/>); anyone else, or a match the room
        /// server did not hand over, nothing.
        /// </summary>
        private Reply MatchReward(Call call)
        {
            MatchResult result;
            lock (matchResults)
            {
                if (!matchResults.TryGetValue(call.Value("value") ?? "", out result) || result.WinnerId != (string)call.User["id"] || result.Rewarded)
                {
                    return MatchRewardReply(call.User);
                }
                result.Rewarded = true;
            }
            int opponentReward = OpponentReward(call.User, result.Match);
            JObject granted = Accounts.GrantWin(call.User, result.AreaBoss);
            return MatchRewardReply(call.User, granted, opponentReward, opponentReward < 0 ? null : Accounts.Grant(call.User, opponentReward));
        }

        /// <summary>
        /// The game's rule (RewardHelper.GetOpponentReward): the first opponent reward of the
        /// winner's area whose level delta bounds hold the opponent's hero level minus the winner's,
        /// as the match's profiles give them; -1 for none, or a match without its players.
        /// </summary>
        private int OpponentReward(JObject user, JObject match)
        {
            if (match == null)
            {
                return -1;
            }
            bool playerOneWon = (string)match["matchResult"] == "PlayerOne";
            int delta = (int)match[playerOneWon ? "playerTwo" : "playerOne"]["heroLevel"] - (int)match[playerOneWon ? "playerOne" : "playerTwo"]["heroLevel"];
            foreach (int id in Accounts.AreaRewards(user, "OPPONENT_REWARD"))
            {
                int[] bounds = setup.Rewards[id].OpponentLevelDeltas;
                if (bounds != null && delta >= bounds[0] && delta <= bounds[1])
                {
                    return id;
                }
            }
            return -1;
        }
    }
}
