using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Models;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Chat.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Data;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchIntro;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Assets._SuperSpellSaga.Scripts.Game.Match.MatchTypes;

namespace SuperSpellSaga.Tests.TwoPlayers
{
    /// <summary>
    /// Two players on one backend and one Photon: the local player A, whose process holds the rooms, the room server
    /// and the chat and listens for a second player (PhotonRelay), and B, whose part is the lines a second player's
    /// process sends to it.
    /// </summary>
    [Collection("GlobalContext")]
    public class PhotonSharedTests
    {
        /// <summary>The code the player registers the clan log's chat messages under (player/RoomServer.cs).</summary>
        private const byte CLAN_LOG_MESSAGE = 200;
        /// <summary>The code the player registers the clan updates' chat messages under (player/RoomServer.cs).</summary>
        private const byte CLAN_UPDATE_MESSAGE = 201;
        private const string ClanTab = "DialogController/MainDialog(Clone)/tabView/content/ClanTab(Clone)/";

        [Fact]
        public void FriendsSeeEachOtherOnlineAndTheStatusesTheCodeSendsUntilBQuits()
        {
            using (PlayerRun run = PlayerRun.Returning("player-a"))
            using (SecondPlayer b = new SecondPlayer(PhotonRelay.Listen()))
            {
                string aTag = MakeFriends(run, "player-a", "player-b", out string bTag);
                var statuses = new List<FriendOnlineStatusVo>();
                GlobalContext.GetSignal<FriendOnlineStatusChangedSignal>().AddListener(statuses.Add);
                ReachTheMenu(run);
                Frames.RunUntil(() => GlobalContext.GetModel<IChatModel>().ChatClient.IsConnectedAndReady(), "A's chat did not connect.");

                // B's chat: connected, in the menu, with A as its friend: each sees the other online.
                b.Send(new JObject { ["op"] = "chatConnect", ["user"] = bTag });
                b.Send(new JObject { ["op"] = "setStatus", ["status"] = (int)EPlayerStatus.MENU, ["message"] = null });
                b.Send(new JObject { ["op"] = "addFriend", ["friend"] = aTag });
                Frames.RunUntil(() => statuses.Any(s => s.friendTag == bTag && s.status == EPlayerStatus.MENU), "A does not see B online.");
                b.WaitFor(line => (string)line["op"] == "status" && (string)line["user"] == aTag && (int)line["status"] == (int)EPlayerStatus.MENU, "B does not see A online.");

                // A's status as its code changes it (looking for a friendly fight with B) reaches B.
                GlobalContext.GetSignal<ChangeClientOnlineStatusSignal>().Dispatch(EPlayerStatus.LOOKING_FOR_FRIENDLYFIGHT, bTag);
                b.WaitFor(line => (string)line["op"] == "status" && (int)line["status"] == (int)EPlayerStatus.LOOKING_FOR_FRIENDLYFIGHT && (string)line["message"] == bTag, "B does not see A's challenge.");

                // A's connection drops and comes back: its new chat connection asks for its friends' statuses again.
                int seen = statuses.Count;
                Application.internetReachability = NetworkReachability.NotReachable;
                Frames.RunUntil(() => !GlobalContext.GetModel<IChatModel>().ChatClient.IsConnectedAndReady(), "A's chat did not drop.");
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
                Frames.RunUntil(() => statuses.Skip(seen).Any(s => s.friendTag == bTag && s.status == EPlayerStatus.MENU), "A does not see B online after its reconnect.");

                // B's process ends: A sees B offline.
                b.Dispose();
                Frames.RunUntil(() => statuses.Last(s => s.friendTag == bTag).status == EPlayerStatus.OFFLINE, "A still sees B online.");
            }
        }

        /// <summary>
        /// Random matchmaking with B waiting in its own room: A's matchmaking (as master or client) joins it, both send
        /// their player id (B its profile with it), and the room server starts the match between the two, no bot. Once A
        /// is out of the room, B's RPCs there do not reach A.
        /// </summary>
        [Fact]
        public void TwoPlayersWaitingAtOnceMeetInOneRoomAndTheServerStartsTheirMatch()
        {
            using (PlayerRun run = PlayerRun.Returning("player-a"))
            using (SecondPlayer b = new SecondPlayer(PhotonRelay.Listen()))
            {
                ReachTheMenu(run);
                string bProfile = MatchServer.PlayerProfile("player-a").Replace(GlobalContext.GetModel<IGameState>().User.PlayerTag, "BTAG0001");
                b.Send(Line("create", "Lobby_1"));
                b.WaitFor(line => (string)line["op"] == "joined", "B's room was not created.");

                IGameMode gameMode = GlobalContext.GetModel<GameDatabaseModel>().Database.GameModeDatabase.GetGameMode(EMatchTypes.PvPMatch);
                List<IMatchParticipant> participants = null;
                bool ended = false;
                gameMode.MatchmakingController.StartMatchmaking(found => { participants = found; ended = true; }, reason => ended = true, () => ended = true);
                b.WaitFor(line => (string)line["op"] == "otherJoined", "A did not join B's room.");
                b.Send(new JObject
                {
                    ["op"] = "event", ["code"] = PhotonEventCodes.PLAYER_ID, ["content"] = new JObject { ["bytes"] = Convert.ToBase64String(MatchServer.Encode(new object[] { "player-b", 0 })) },
                    ["receivers"] = (int)ReceiverGroup.All, ["targets"] = null, ["playerId"] = "player-b", ["profile"] = bProfile
                });
                Frames.RunUntil(() => ended, "A's matchmaking did not end.");

                JObject started = b.WaitFor(line => (string)line["op"] == "event" && (int)line["code"] == PhotonEventCodes.START_MATCH, "B got no match data.");
                JObject matchData = JObject.Parse((string)MatchServer.Decode(Convert.FromBase64String((string)started["content"]["bytes"])));
                Assert.Equal(2, ((JArray)matchData["matchPlayerList"]).Count);
                Assert.NotNull(participants);
                Assert.Equal(2, participants.Count);
                Assert.All(participants, participant => Assert.IsType<PlayerMatchParticipant>(participant));
                Assert.Contains(participants, participant => ((PlayerMatchParticipant)participant).MatchPlayerId == PhotonNetwork.player.ID);

                // A's connection drops and A is out of the room: B's turn handshake there (a selection, which only a
                // match can read) reaches nobody, and A's process reads none of it.
                var exceptions = new List<string>();
                Application.LogCallback onLog = (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message); };
                Application.logMessageReceived += onLog;
                Application.internetReachability = NetworkReachability.NotReachable;
                b.WaitFor(line => (string)line["op"] == "otherLeft", "A did not leave B's room.");
                b.Send(new JObject
                {
                    ["op"] = "rpc", ["view"] = 124, ["method"] = "TransmitHandshakeRPC", ["target"] = (int)PhotonTargets.OthersBuffered,
                    ["args"] = new JObject { ["array"] = "System.Object", ["items"] = new JArray(Handshake()) }
                });
                b.Send(Line("joinRandom", "Lobby_1"));
                b.WaitFor(line => (string)line["op"] == "randomFailed" || (string)line["op"] == "joined", "B's lines after its RPC were not handled.");
                Application.logMessageReceived -= onLog;
                Assert.Empty(exceptions);
            }
        }

        /// <summary>
        /// A's random match meets B waiting, whose hero is a level above A's, which the first area's opponent reward
        /// asks: A's intro holds its book, and A's win earns it by the backend's level-delta rule, granted to A's
        /// account; the victory shows it after its chest, its rewards once the book's step has shown.
        /// </summary>
        [Fact]
        public void AWinOverAnOpponentWhoseLevelFitsTheAreasOpponentRewardEarnsIt()
        {
            using (PlayerRun run = PlayerRun.Returning("player-a"))
            using (SecondPlayer b = new SecondPlayer(PhotonRelay.Listen()))
            {
                ReachTheMenu(run);
                JObject account = run.Backend.Accounts.Find("player-a");
                Func<int> spellPoints = () => account["heroList"].Sum(hero => hero["spellTree"]["spellSlotList"].Sum(spell => (int)spell["spellPoints"]));
                int before = spellPoints();
                JObject bProfile = JObject.Parse(MatchServer.PlayerProfile("player-a").Replace(GlobalContext.GetModel<IGameState>().User.PlayerTag, "BTAG0001"));
                bProfile["heroLevel"] = (int)bProfile["heroLevel"] + 1;
                MatchReward reward = null;
                GlobalContext.GetSignal<MatchRewardReceivedSignal>().AddListener(received => reward = received);
                b.Send(Line("create", "Lobby_1"));
                b.WaitFor(line => (string)line["op"] == "joined", "B's room was not created.");
                Frames.Tap("DialogController/MainDialog(Clone)/tabView/content/MapTab(Clone)/fightButtonAudioComponent");
                Frames.Tap("DialogController/MainDialog(Clone)/tabView/content/MapTab(Clone)/areaBossWidget/normalFightButton");
                b.WaitFor(line => (string)line["op"] == "otherJoined", "A did not join B's room.");
                b.Send(new JObject
                {
                    ["op"] = "event", ["code"] = PhotonEventCodes.PLAYER_ID, ["content"] = new JObject { ["bytes"] = Convert.ToBase64String(MatchServer.Encode(new object[] { "player-b", 0 })) },
                    ["receivers"] = (int)ReceiverGroup.All, ["targets"] = null, ["playerId"] = "player-b", ["profile"] = bProfile.ToString(Formatting.None)
                });
                b.WaitFor(line => (string)line["op"] == "event" && (int)line["code"] == PhotonEventCodes.START_MATCH, "B got no match data.");
                // B leaves before the start: a bot plays B's part.
                b.Send(new JObject { ["op"] = "leave" });
                Frames.RunUntil(() => UnityEngine.Object.FindObjectOfType<PvPMatchIntroView>() != null, "No PvP intro.");
                Assert.NotNull(UnityEngine.Object.FindObjectOfType<PvPMatchIntroView>().GetComponentInChildren<SpellbookAnimator>(true));

                Frames.RunUntil(() => GlobalContext.IsContextInstalled("MatchContext") && GlobalContext.GetModel<IMatchPlayerInputModel>().InputAllowed, "No match.");
                SuperSpellPlayer opponent = GlobalContext.GetService<PlayerService>().GetOpponentOfLocalPlayer();
                opponent.SetHitpoints(0);
                GlobalContext.GetSignal<PlayerCheckKilledSignal>().Dispatch(opponent);
                Frames.RunUntil(() => reward != null, "No match reward.");
                Assert.Equal(23, reward.OpponentRewardDefinitionId);
                Assert.InRange(spellPoints() - before, 12, 14);

                Results.ResultTaps.EndVictory();
                Frames.RunUntil(() => Frames.Open<RewardsDialog>() != null, "The opponent reward's rewards did not open.");
            }
        }

        /// <summary>
        /// The cheats' match setup: A's "Join room" makes A a client, which makes no room of its own and joins the
        /// room B creates.
        /// </summary>
        [Fact]
        public void AJoinsFromTheMatchSetupTheRoomBCreates()
        {
            using (PlayerRun run = PlayerRun.Returning("player-a", account => account["accountLevel"] = "DEVELOPER"))
            using (SecondPlayer b = new SecondPlayer(PhotonRelay.Listen()))
            {
                ReachTheMenu(run);
                foreach (string path in new[] { "MainDialog(Clone)/tabView/content/MapTab(Clone)/settingsButton", "GameOptionsDialog(Clone)/cheatButton",
                    "PopupDialog(Clone)/buttonContainer/buttonPrefab(Clone)/button", "CheatDialog(Clone)/container/Btn_Cheat_Cheat a fight", "MatchSetupDialog(Clone)/JoinRoomButton" })
                {
                    Frames.Tap("DialogController/" + path);
                }
                int frames = 0;
                Frames.RunUntil(() => ++frames > 30);
                b.Send(Line("joinRandom", "Lobby_1"));
                Assert.Equal("randomFailed", (string)b.WaitFor(line => (string)line["op"] == "randomFailed" || (string)line["op"] == "joined", "B got no answer.")["op"]);

                b.Send(Line("create", "Lobby_1"));
                b.WaitFor(line => (string)line["op"] == "otherJoined", "A did not join B's room.");
                Assert.False(PhotonNetwork.isMasterClient);
            }
        }

        /// <summary>
        /// A challenges B from B's friend cell: the matchmaking shows the friend match's intro (B's name and status), and
        /// A's friend matchmaking creates the friendly room and waits; B joins it and sends its player data (event 20);
        /// the room server answers both with the match id and both profiles, and A's match loads with the two players.
        /// </summary>
        [Fact]
        public void BJoinsTheFriendlyRoomOfAsChallengeAndTheServerAnswersBothProfiles()
        {
            using (PlayerRun run = PlayerRun.Returning("player-a"))
            using (SecondPlayer b = new SecondPlayer(PhotonRelay.Listen()))
            {
                string aTag = MakeFriends(run, "player-a", "player-b", out string bTag);
                ReachTheMenu(run);
                User a = GlobalContext.GetModel<IGameState>().User;
                string bProfile = JsonUtility.ToJson(NetworkParser.ParseMatchPlayerProfile(NetworkParser.ParseBackendMatchPlayer(
                    NetworkParser.ParseMatchPlayerProfile(a), GlobalContext.GetModel<GameDatabaseModel>().Database)), false);
                IGameMode gameMode = GlobalContext.GetModel<GameDatabaseModel>().Database.GameModeDatabase.GetGameMode(EMatchTypes.FriendMatch);
                List<IMatchParticipant> participants = null;
                GlobalContext.GetSignal<LoadMatchSignal>().AddListener(load => participants = load.Participants);
                b.Send(new JObject { ["op"] = "chatConnect", ["user"] = bTag });
                b.Send(new JObject { ["op"] = "setStatus", ["status"] = (int)EPlayerStatus.MENU, ["message"] = null });
                b.Send(new JObject { ["op"] = "addFriend", ["friend"] = aTag });
                Frames.Tap("DialogController/MainDialog(Clone)/tabBar/TabButton(Clone)[3]");
                Frames.Tap("DialogController/MainDialog(Clone)/tabView/content/SocialTab(Clone)/friendsButton");
                Frames.Tap("DialogController/FriendsDialog(Clone)/friendList/widget/layout[1]/FriendCell(Clone)/challengeButton");
                string intro = "DialogController/DefaultMatchmakingDialog(Clone)/introController/FriendMatchmakingIntro(Clone)/";
                Frames.RunUntil(() => Frames.Shown(intro + "headerTxt") == "label_matchmaking_header_friendMatch(" + a.GetFriend(bTag).Name + ")", "No friend match intro.");
                Assert.Equal("label_matchmaking_friendStatus(|label_friend_status_available|)", Frames.Shown(intro + "friendStatusTxt"));

                // B looks for the friendly room until A has made it.
                JObject joined = null;
                while (joined == null)
                {
                    b.Send(Line("joinRandom", "Lobby_" + gameMode.Id));
                    JObject answer = b.WaitFor(line => (string)line["op"] == "joined" || (string)line["op"] == "randomFailed", "B got no answer.");
                    if ((string)answer["op"] == "joined") joined = answer;
                    else
                    {
                        int frames = 0;
                        Frames.RunUntil(() => ++frames > 30);
                    }
                }
                b.Send(new JObject
                {
                    ["op"] = "event", ["code"] = PhotonEventCodes.FRIEND_MATCH_PLAYER_DATA,
                    ["content"] = new JObject { ["bytes"] = Convert.ToBase64String(MatchServer.Encode(new object[] { "player-b", bProfile })) },
                    ["receivers"] = (int)ReceiverGroup.All, ["targets"] = null, ["playerId"] = null, ["profile"] = null
                });
                Frames.RunUntil(() => participants != null, "A's match did not load.");

                JObject answered = b.WaitFor(line => (string)line["op"] == "event" && (int)line["code"] == PhotonEventCodes.FRIEND_MATCH_PLAYER_DATA, "B got no match id.");
                object[] data = (object[])MatchServer.Decode(Convert.FromBase64String((string)answered["content"]["bytes"]));
                Assert.Equal(5, data.Length);
                Assert.Equal((int)joined["you"], data[3]);
                Assert.Equal(bProfile, data[4]);
                Assert.Equal(2, participants.Count);
                Assert.All(participants, participant => Assert.IsType<PlayerMatchParticipant>(participant));
            }
        }

        /// <summary>
        /// The clan chat between the two processes: A's line, typed from its clan tab, reaches B's subscription to the
        /// clan's channel as the game's serializer writes it; B's line shows in A's clan log, in the other members' cell.
        /// </summary>
        [Fact]
        public void ClanChatLinesReachTheOtherPlayersLogEachWay()
        {
            using (PlayerRun run = PlayerRun.Returning("player-a", InAClanArea))
            using (SecondPlayer b = new SecondPlayer(PhotonRelay.Listen()))
            {
                ReachTheMenu(run);
                ClanService clans = GlobalContext.GetService<ClanService>();
                Frames.Wait(clans.CreateHandler.CreateClan("Two of Us", new ClanModificationData(), false));
                string channel = "Clan_" + clans.GetPlayerClan().Tag;
                b.Send(new JObject { ["op"] = "chatConnect", ["user"] = "BTAG0001" });
                b.Send(new JObject { ["op"] = "subscribe", ["channel"] = channel, ["history"] = 0 });

                Taps taps = new Taps(new StringReader(string.Join("\n",
                    "DialogController/MainDialog(Clone)/tabBar/TabButton(Clone)[4]", ClanTab + "sendMessageButton", "keyboard Hello from A")));
                ClanLog log = GlobalContext.GetService<ClanChatService>().ClanLog;
                Frames.RunUntil(() =>
                {
                    taps.Deliver();
                    return log.Messages.Any(message => message.MessageType == EClanLogTypes.Text);
                }, "A's line did not reach its own log.");
                // B's chat gets the clan's messages (A's join, then its line) as the second process reads them.
                JObject received = b.WaitFor(line => (string)line["op"] == "messages" && (string)line["channel"] == channel
                    && ReadClanLogMessage(line["messages"]["items"].Single()).MessageType == EClanLogTypes.Text, "A's line did not reach B.");
                ClanLogMessage fromA = ReadClanLogMessage(received["messages"]["items"].Single());
                Assert.Equal(GlobalContext.GetModel<IGameState>().User.PlayerTag, fromA.Sender.Tag);
                Assert.Equal("Hello from A", fromA.GetMessage<TextClanLogMessage>().Message);

                MemoryStream bytes = new MemoryStream();
                using (BinaryWriter writer = new BinaryWriter(bytes))
                {
                    new ClanLogMessageSerializer().Serialize(writer, new ClanLogMessage(new ClanLogMessageSender(DateTime.UtcNow, "BTAG0001", "Brook"), new TextClanLogMessage(0, "Hi back from B")));
                }
                b.Send(new JObject
                {
                    ["op"] = "publish", ["channel"] = channel,
                    ["message"] = new JObject { ["custom"] = CLAN_LOG_MESSAGE, ["bytes"] = Convert.ToBase64String(bytes.ToArray()) }
                });
                Frames.RunUntil(() =>
                {
                    GameObject text = Taps.Find(ClanTab + "clanLogWidget/layout[1]/LeftText(Clone)/messageTxt");
                    return text != null && text.GetComponent<TMPro.TMP_Text>().text == "Hi back from B\n";
                }, "B's line did not show in A's clan log.");
            }
        }

        /// <summary>
        /// The kick line a kicker's game sends the kicked member: from a chat user who is not above A in its clan A stays
        /// in the clan; from B, the clan's leader, A is out of it.
        /// </summary>
        [Fact]
        public void AKickLineFromOneNotAboveAInItsClanLeavesAInItFromTheLeaderTakesAOut()
        {
            using (PlayerRun run = PlayerRun.Returning("player-a", InAClanArea))
            using (SecondPlayer b = new SecondPlayer(PhotonRelay.Listen()))
            {
                string bTag = InBsClan(run);
                ClanService clans = GlobalContext.GetService<ClanService>();
                IChatModel chat = GlobalContext.GetModel<IChatModel>();
                JObject kick = new JObject { ["op"] = "sendPrivate", ["target"] = GlobalContext.GetModel<IGameState>().User.PlayerTag, ["message"] = ClanChatHandler.PlayerKickedMessage };

                b.Send(new JObject { ["op"] = "chatConnect", ["user"] = "CTAG0001" });
                b.Send(kick);
                Frames.RunUntil(() => chat.ChatClient.GetUser("CTAG0001").GetMessages().Any(), "The line did not reach A.");
                Assert.NotNull(clans.GetPlayerClan());

                b.Send(new JObject { ["op"] = "chatConnect", ["user"] = bTag });
                b.Send(kick);
                Frames.RunUntil(() => clans.GetPlayerClan() == null, "The leader's kick did not take A out of the clan.");
            }
        }

        /// <summary>
        /// B, in A's clan, looks for a clan match with one member and then with A: A's view of B takes the second target
        /// under the same status too.
        /// </summary>
        [Fact]
        public void AClanMembersNewStatusMessageUnderTheSameStatusReachesAsViewOfIt()
        {
            using (PlayerRun run = PlayerRun.Returning("player-a", InAClanArea))
            using (SecondPlayer b = new SecondPlayer(PhotonRelay.Listen()))
            {
                string bTag = InBsClan(run);
                ClanMember member = GlobalContext.GetService<ClanService>().GetMemberOfPlayerClan(bTag);
                string aTag = GlobalContext.GetModel<IGameState>().User.PlayerTag;
                b.Send(new JObject { ["op"] = "chatConnect", ["user"] = bTag });

                b.Send(new JObject { ["op"] = "setStatus", ["status"] = (int)EPlayerStatus.CLAN_MATCHMAKING, ["message"] = "CTAG0001" });
                Frames.RunUntil(() => member.Status.statusMessage == "CTAG0001", "A does not see B's first target.");
                b.Send(new JObject { ["op"] = "setStatus", ["status"] = (int)EPlayerStatus.CLAN_MATCHMAKING, ["message"] = aTag });
                Frames.RunUntil(() => member.Status.statusMessage == aTag, "A does not see B's second target.");
            }
        }

        /// <summary>
        /// B asks its clan for spell points; A gives one: the clan update A's game sends B carries the request's new total.
        /// </summary>
        [Fact]
        public void APointSharedIntoBsRequestIsInTheTotalTheClanUpdateTellsB()
        {
            using (PlayerRun run = PlayerRun.Returning("player-a", account =>
            {
                InAClanArea(account);
                foreach (JObject spell in account["heroList"][0]["spellTree"]["spellSlotList"]) spell["spellPoints"] = 10;
            }))
            using (SecondPlayer b = new SecondPlayer(PhotonRelay.Listen()))
            {
                string bTag = InBsClan(run);
                JObject bAccount = run.Backend.Accounts.Find("player-b");
                InAClanArea(bAccount);
                JObject hero = (JObject)bAccount["heroList"][0];
                new BackendClient(run.Backend.Endpoint, run.ApiKey, run.AesKey).Send("clan/requestspellpoints", "player-b",
                    new JObject { ["valueOne"] = hero["id"], ["valueTwo"] = hero["spellTree"]["spellSlotList"][0]["spellSlotDefinitionId"] });
                ClanService clans = GlobalContext.GetService<ClanService>();
                Frames.RunUntil(() =>
                {
                    GlobalContext.GetService<ClanUpdateService>().UpdatePlayerClan(true);
                    return clans.GetMemberOfPlayerClan(bTag).SpellPointRequest != null;
                }, "A does not see B's request.");
                string channel = "ClanUpdate_" + clans.GetPlayerClan().Tag;
                b.Send(new JObject { ["op"] = "chatConnect", ["user"] = bTag });
                b.Send(new JObject { ["op"] = "subscribe", ["channel"] = channel, ["history"] = 0 });

                Frames.Wait(GlobalContext.GetService<SpellSharingService>().ShareSpellPoints(bTag, 1, false));
                JObject received = b.WaitFor(line => (string)line["op"] == "messages" && (string)line["channel"] == channel
                    && ReadClanUpdate(line["messages"]["items"].Single()) is SpellSharedClanUpdate, "A's clan update did not reach B.");
                Assert.Equal(1, ((SpellSharedClanUpdate)ReadClanUpdate(received["messages"]["items"].Single())).TotalPoints);
            }
        }

        /// <summary>A in the clan B has created (B its leader), A's chat connected; B's tag.</summary>
        private static string InBsClan(PlayerRun run)
        {
            BackendClient client = new BackendClient(run.Backend.Endpoint, run.ApiKey, run.AesKey);
            string bTag = (string)client.Send("user/login", null, new JObject { ["valueOne"] = "player-b" })["user"]["tag"];
            string clanTag = (string)client.Send("clan/create", "player-b", new JObject { ["valueOne"] = "Two of Us", ["valueTwo"] = new JObject() })["tag"];
            ReachTheMenu(run);
            Frames.Wait(GlobalContext.GetService<ClanService>().JoinHandler.JoinClan(clanTag, "", false));
            Frames.RunUntil(() => GlobalContext.GetModel<IChatModel>().ChatClient.IsConnectedAndReady(), "A's chat did not connect.");
            return bTag;
        }

        /// <summary>A and B friends on the backend (each adds the other by tag); A's tag, and B's.</summary>
        private static string MakeFriends(PlayerRun run, string aId, string bId, out string bTag)
        {
            BackendClient client = new BackendClient(run.Backend.Endpoint, run.ApiKey, run.AesKey);
            string aTag = (string)client.Send("user/login", null, new JObject { ["valueOne"] = aId })["user"]["tag"];
            bTag = (string)client.Send("user/login", null, new JObject { ["valueOne"] = bId })["user"]["tag"];
            client.Send("social/addfriend", aId, new JObject { ["targetUserTag"] = bTag, ["targetUserToken"] = "undefined" });
            client.Send("social/addfriend", bId, new JObject { ["targetUserTag"] = aTag, ["targetUserToken"] = "undefined" });
            return aTag;
        }

        /// <summary>B's relay line that creates a room for two ("create") or joins a random one ("joinRandom") in the lobby.</summary>
        private static JObject Line(string op, string lobby)
        {
            JObject line = new JObject { ["op"] = op, ["max"] = 2, ["props"] = null, ["lobby"] = lobby, ["lobbyType"] = (int)LobbyType.SqlLobby, ["nick"] = null, ["playerProps"] = null };
            if (op == "create")
            {
                line["room"] = null;
                line["open"] = true;
                line["visible"] = true;
            }
            return line;
        }

        /// <summary>
        /// A turn handshake of B's as the game's serializers write it: the handshake's registered code (as the relay
        /// writes one) and the bytes of player 2's turn 1 with one selection (action type 101: owner, chain, tick,
        /// turn, entry).
        /// </summary>
        private static JObject Handshake()
        {
            JObject handshake = (JObject)typeof(PhotonRelay).GetMethod("Write", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new TurnHandshakeVO(2, 1, 0, 0) });
            MemoryStream bytes = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(bytes))
            {
                foreach (int value in new[] { 2, 1, 0 }) writer.Write(value);
                writer.Write(0L);
                foreach (int value in new[] { 1, 101, 2, 0, 0, 1, 0 }) writer.Write(value);
            }
            handshake["bytes"] = Convert.ToBase64String(bytes.ToArray());
            return handshake;
        }

        /// <summary>A clan log message as it travels (its registered code and bytes), read by the game's serializer.</summary>
        private static ClanLogMessage ReadClanLogMessage(JToken sent)
        {
            Assert.Equal(CLAN_LOG_MESSAGE, (byte)sent["custom"]);
            return new ClanLogMessageSerializer().Deserialize(new BinaryReader(new MemoryStream(Convert.FromBase64String((string)sent["bytes"]))));
        }

        /// <summary>A clan update as it travels (its registered code and bytes), read by the game's serializer.</summary>
        private static IClanUpdate ReadClanUpdate(JToken sent)
        {
            Assert.Equal(CLAN_UPDATE_MESSAGE, (byte)sent["custom"]);
            return new ClanUpdateSerializer().Deserialize(new BinaryReader(new MemoryStream(Convert.FromBase64String((string)sent["bytes"])))).Update;
        }

        /// <summary>Clans open in the second area; a clan costs soft currency.</summary>
        private static void InAClanArea(JObject account)
        {
            account["areaDefinitionId"] = 3;
            account["stageDefinitionId"] = 31;
            account["softCurrency"] = 1000;
        }

        private static void ReachTheMenu(PlayerRun run)
        {
            ObscuredPrefs.SetInt("tutorial_level_index", int.MaxValue);
            run.ToTheMenu();
        }

        /// <summary>A second player's process as the relay sees it: its lines out, and those that come back.</summary>
        private sealed class SecondPlayer : IDisposable
        {
            private readonly TcpClient tcp = new TcpClient();
            private readonly StreamWriter writer;
            private readonly ConcurrentQueue<JObject> received = new ConcurrentQueue<JObject>();
            private readonly List<JObject> seen = new List<JObject>();

            public SecondPlayer(string address)
            {
                tcp.Connect("127.0.0.1", int.Parse(address.Substring(address.LastIndexOf(':') + 1)));
                writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
                StreamReader reader = new StreamReader(tcp.GetStream(), new UTF8Encoding(false));
                new Thread(() =>
                {
                    try
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null) received.Enqueue(JObject.Parse(line));
                    }
                    catch (IOException)
                    {
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }) { IsBackground = true }.Start();
            }

            public void Send(JObject line)
            {
                writer.WriteLine(line.ToString(Formatting.None));
            }

            /// <summary>The first line (in order, also among those already read) that matches, while A's frames run.</summary>
            public JObject WaitFor(Func<JObject, bool> match, string failure)
            {
                JObject found = null;
                Frames.RunUntil(() =>
                {
                    JObject line;
                    while (received.TryDequeue(out line)) seen.Add(line);
                    found = seen.FirstOrDefault(match);
                    return found != null;
                }, failure);
                seen.Remove(found);
                return found;
            }

            public void Dispose()
            {
                tcp.Close();
                PhotonRelay.Stop();
            }
        }
    }
}
