// Stand-in for Photon's room server: the part it runs for the game's rooms (its server plugin). It answers, in this
// process, the events the game's clients send to the server, with the event and content the waiting client reads.
// It cannot reference the game: the player hands in the codec of event contents and the players' match profiles.
// A second player's process (PhotonRelay) sends its player's profile with the event that names the player.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class MatchServer
{
    private const byte PLAYER_ID = 1;
    private const byte START_MATCH = 2;
    private const byte FINISH_MATCH = 3;
    private const byte REQUEST_BOT_MATCH = 4;
    private const byte REQUEST_AREA_BOSS_MATCH = 5;
    private const byte REPLACE_PLAYER_WITH_BOT = 6;
    private const byte FRIEND_MATCH_PLAYER_DATA = 20;
    private const byte ERROR = 199;

    /// <summary>Reads an event's content as the game's clients write it; without it, content is read as it comes.</summary>
    public static Func<byte[], object> Decode;

    /// <summary>Writes an answer's content as the game's clients read it; without it, content goes as it is.</summary>
    public static Func<object, byte[]> Encode;

    /// <summary>A player's match profile (JSON) by player id, as the backend holds it; null for a player it does not know.</summary>
    public static Func<string, string> PlayerProfile;

    /// <summary>Profiles second players' processes sent with their events, by player id.</summary>
    internal static readonly Dictionary<string, string> SentProfiles = new Dictionary<string, string>();

    /// <summary>
    /// In a second player's process: the player id and profile of the player an event to the server names (player id,
    /// bot or area boss request); null for any other event.
    /// </summary>
    internal static string[] SenderProfile(byte eventCode, object content)
    {
        if (eventCode != PLAYER_ID && eventCode != REQUEST_BOT_MATCH && eventCode != REQUEST_AREA_BOSS_MATCH) return null;
        object[] args = (Decode != null && content is byte[] ? Decode((byte[])content) : content) as object[];
        string playerId = args != null ? args[0] as string : null;
        string profile = playerId != null && PlayerProfile != null ? PlayerProfile(playerId) : null;
        return profile != null ? new[] { playerId, profile } : null;
    }

    /// <summary>A finished match's result as the server keeps it: its players' ids, the winner's (null for a draw or
    /// a bot's win), the winner's hitpoint fraction, whether it was an area boss match, and the match itself (JSON, as
    /// the backend keeps a match: id, matchType, matchResult, playerOne, playerTwo; null without its two players).</summary>
    public class MatchResult
    {
        public string MatchId;
        public List<string> PlayerIds;
        public string WinnerId;
        public bool Draw;
        public float WinnerHitpoints;
        public bool AreaBoss;
        public string Match;
    }

    /// <summary>Each finished match's result by match id, kept at its first match-finished event (3).</summary>
    public static readonly Dictionary<string, MatchResult> Results = new Dictionary<string, MatchResult>();

    /// <summary>Told each result as it is kept; the player hands it to the backend stand-in.</summary>
    public static Action<MatchResult> ResultKept;

    /// <summary>What the server keeps of a room's match: its id, what each actor sent, its type (EMatchTypes' name, by
    /// the request that started it), the players' profiles it sent with the match data by actor number, and the bot a
    /// player alone asked for (its profile as the request carries it).</summary>
    internal class Match
    {
        public string Id;
        public bool AreaBoss;
        public string MatchType;
        public readonly Dictionary<int, string> PlayerIds = new Dictionary<int, string>();
        public readonly Dictionary<int, string> FriendProfiles = new Dictionary<int, string>();
        public readonly Dictionary<int, string> Profiles = new Dictionary<int, string>();
        public string BotProfile;
    }

    /// <summary>
    /// False for an event the server does not handle (it goes to its receivers). Player id (1): when the room is
    /// full and every player sent theirs, all get the match data (2). Bot or area boss match request (4, 5): a
    /// player alone gets the match data with itself alone (its client adds the bot it asked for); a bot request in
    /// a full room counts as a player id. Match finished (3), its result kept (KeepResult), and player replaced by a
    /// bot (6): the sender gets the match id. Friend match player data (20): when the room is full and every player
    /// sent theirs, all get the match id with each actor number and profile.
    /// </summary>
    internal static bool Receive(Room room, PhotonPlayer sender, byte eventCode, object content)
    {
        if (eventCode != PLAYER_ID && eventCode != FINISH_MATCH && eventCode != REQUEST_BOT_MATCH && eventCode != REQUEST_AREA_BOSS_MATCH
            && eventCode != REPLACE_PLAYER_WITH_BOT && eventCode != FRIEND_MATCH_PLAYER_DATA)
        {
            return false;
        }
        object read = Decode != null && content is byte[] ? Decode((byte[])content) : content;
        object[] args = read as object[];
        Match match = room.Match ?? (room.Match = new Match());
        switch (eventCode)
        {
            case PLAYER_ID:
                match.PlayerIds[sender.ID] = (string)args[0];
                match.MatchType = "PvPMatch";
                StartWhenAllSent(room, match);
                break;
            case REQUEST_BOT_MATCH:
            case REQUEST_AREA_BOSS_MATCH:
                match.PlayerIds[sender.ID] = (string)args[0];
                match.AreaBoss = eventCode == REQUEST_AREA_BOSS_MATCH;
                match.MatchType = room.PlayerCount > 1 ? "PvPMatch" : match.AreaBoss ? "BossMatch" : "BotMatch";
                match.BotProfile = room.PlayerCount > 1 ? null : args[2] as string;
                if (room.PlayerCount == 1) SendMatchData(room, match, new[] { sender });
                else StartWhenAllSent(room, match);
                break;
            case FINISH_MATCH:
                KeepResult(match, args);
                Answer(room, sender, eventCode, match.Id);
                break;
            case REPLACE_PLAYER_WITH_BOT:
                Answer(room, sender, eventCode, match.Id);
                break;
            case FRIEND_MATCH_PLAYER_DATA:
                match.FriendProfiles[sender.ID] = (string)args[1];
                if (!IsFull(room, match.FriendProfiles)) break;
                match.Id = Guid.NewGuid().ToString();
                List<object> data = new List<object> { match.Id };
                foreach (PhotonPlayer player in room.Players)
                {
                    data.Add(player.ID);
                    data.Add(match.FriendProfiles[player.ID]);
                }
                foreach (PhotonPlayer player in room.Players) Answer(room, player, FRIEND_MATCH_PLAYER_DATA, data.ToArray());
                break;
        }
        return true;
    }

    /// <summary>
    /// Event 3's content: the winner's actor number (-1 for a draw) and hitpoint fraction; a winner who is no player
    /// of the match (the bot) leaves no winner id. Kept once a match.
    /// </summary>
    private static void KeepResult(Match match, object[] args)
    {
        if (match.Id == null || args == null || args.Length < 2 || Results.ContainsKey(match.Id)) return;
        int winner = Convert.ToInt32(args[0]);
        string winnerId;
        match.PlayerIds.TryGetValue(winner, out winnerId);
        MatchResult result = new MatchResult
        {
            MatchId = match.Id,
            PlayerIds = new List<string>(match.PlayerIds.Values),
            WinnerId = winnerId,
            Draw = winner == -1,
            WinnerHitpoints = Convert.ToSingle(args[1]),
            AreaBoss = match.AreaBoss,
            Match = MatchOf(match, winner)
        };
        Results[match.Id] = result;
        ResultKept?.Invoke(result);
    }

    /// <summary>
    /// The match with its type, its players (those the match data went to, by actor number, then the bot) and its result
    /// as player one's (a winner who is no player of the match, the bot, is player two). Null without two players.
    /// </summary>
    private static string MatchOf(Match match, int winner)
    {
        List<int> actors = new List<int>(match.Profiles.Keys);
        actors.Sort();
        List<string> profiles = actors.ConvertAll(actor => match.Profiles[actor]);
        if (match.BotProfile != null) profiles.Add(match.BotProfile);
        if (profiles.Count < 2) return null;
        return new JObject
        {
            ["id"] = match.Id,
            ["matchType"] = match.MatchType,
            ["matchResult"] = winner == -1 ? "Draw" : actors.IndexOf(winner) == 0 ? "PlayerOne" : "PlayerTwo",
            ["playerOne"] = JObject.Parse(profiles[0]),
            ["playerTwo"] = JObject.Parse(profiles[1])
        }.ToString(Formatting.None);
    }

    private static bool IsFull(Room room, Dictionary<int, string> sent)
    {
        if (room.MaxPlayers == 0 || room.PlayerCount < room.MaxPlayers) return false;
        foreach (PhotonPlayer player in room.Players)
        {
            if (!sent.ContainsKey(player.ID)) return false;
        }
        return true;
    }

    private static void StartWhenAllSent(Room room, Match match)
    {
        if (IsFull(room, match.PlayerIds)) SendMatchData(room, match, room.Players);
    }

    /// <summary>A new match id and the players by actor number with their profiles; an error event when a profile is unknown.</summary>
    private static void SendMatchData(Room room, Match match, PhotonPlayer[] players)
    {
        JArray playerList = new JArray();
        foreach (PhotonPlayer player in players)
        {
            string playerId = match.PlayerIds[player.ID];
            string profile = PlayerProfile != null ? PlayerProfile(playerId) : null;
            if (profile == null) SentProfiles.TryGetValue(playerId, out profile);
            if (profile == null)
            {
                foreach (PhotonPlayer receiver in players) Answer(room, receiver, ERROR, "No match profile for player " + playerId);
                return;
            }
            playerList.Add(new JObject { ["valueOne"] = player.ID, ["valueTwo"] = JObject.Parse(profile) });
            match.Profiles[player.ID] = profile;
        }
        match.Id = Guid.NewGuid().ToString();
        string matchData = new JObject { ["matchId"] = match.Id, ["matchPlayerList"] = playerList }.ToString(Formatting.None);
        foreach (PhotonPlayer receiver in players) Answer(room, receiver, START_MATCH, matchData);
    }

    /// <summary>From the server (actor number 0) to one player of the room.</summary>
    private static void Answer(Room room, PhotonPlayer receiver, byte eventCode, object content)
    {
        object written = Encode != null && content != null ? Encode(content) : content;
        PhotonNetwork.Deliver(room, receiver, eventCode, written, 0);
    }
}
