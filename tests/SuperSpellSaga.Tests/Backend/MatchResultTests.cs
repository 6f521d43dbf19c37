using System.Linq;
using Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Data;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SuperSpellSaga.Tests.Backend
{
    /// <summary>
    /// A match's result as the room server hands it to the backend stand-in, and the account's
    /// scores, stats, costs and cooldowns that rest on it, from a returning player's start.
    /// </summary>
    [Collection("GlobalContext")]
    public class MatchResultTests
    {
        private const string MapTab = "DialogController/MainDialog(Clone)/tabView/content/MapTab(Clone)/";

        /// <summary>
        /// Random matchmaking (the room server's bot) or the area boss from the map; the opponent
        /// falls, the room server keeps the result, and the win's reward reaches the account: the
        /// area's match or boss reward, the stage and victory points, the win count and the stats.
        /// The score lists the player on the global board.
        /// </summary>
        [Theory]
        [InlineData("normalFightButton", "softCurrency")]
        [InlineData("bossFightButton", "hardCurrency")]
        public void AnOnlineOrBossWinGrantsItsRewardAndCounts(string fightButton, string rewardCurrency)
        {
            using (PlayerRun run = PlayerRun.Returning("winner"))
            {
                JObject account = run.Backend.Accounts.Find("winner");
                int currency = (int)account[rewardCurrency];
                Play(run, fightButton, localWins: true);
                Frames.RunUntil(() => (int)account["scoreObject"]["score"] > 0, "The win was not rewarded.");

                Assert.True((int)account[rewardCurrency] > currency);
                // The boss's win moves on to the next area, whose stage points count anew.
                Assert.Equal(fightButton == "bossFightButton" ? 0 : GameData.NewPlayerSetup().MatchStagePoints, (int)account["stagePoints"]);
                Assert.Equal(GameData.NewPlayerSetup().MatchStagePoints, (int)account["scoreObject"]["score"]);
                Assert.Equal(1, (int)account["winCountRewardVictoryCount"]);
                Assert.Equal(1, Stat(account, "MatchWon"));
                Assert.Equal(1, Stat(account, "MatchPlayed"));
                Assert.Contains(Frames.Wait(GetTopPlayerListBackendRequest.SendRequest("global", "", 10, false)), score => score.Tag == (string)account["tag"]);

                // Back in the menu, the map's reward transition counts the win on its win-count widget.
                Results.ResultTaps.EndVictory();
                Frames.RunUntil(() => Frames.Shown(MapTab + "winCountWidget/victoryCountText") == "label_progress_winCountReward(1, 5)", "The map's win count did not show the win.");
            }
        }

        /// <summary>
        /// A season's end: the account's season result (its victory points then, its rank) goes into
        /// its score entry, and the hall of fame lists it by them; before, it lists nobody.
        /// </summary>
        [Fact]
        public void ASeasonsResultPutsThePlayerInTheHallOfFame()
        {
            using (PlayerRun run = PlayerRun.Returning("famous", account => account["scoreObject"]["score"] = 50))
            {
                JObject account = run.Backend.Accounts.Find("famous");
                run.Backend.Accounts.UnlockEndgame(account);
                ((JObject)run.Backend.Events["events"][0])["end"] = 0;
                run.ToTheMenu();
                Assert.Empty(Frames.Wait(GetTopPlayerListBackendRequest.SendRequest("hallOfFame", "", 10, false)));

                Frames.Wait(GenerateEndgameRewardRequest.SendRequest("season-1", false).Then(() => 0));
                JObject result = (JObject)account["scoreObject"]["seasonResults"].Single();
                Assert.Equal(50, (int)result["score"]);
                Assert.Equal(1, (int)result["rank"]);
                Assert.True((bool)result["rewardGenerated"]);
                Assert.Contains(Frames.Wait(GetTopPlayerListBackendRequest.SendRequest("hallOfFame", "", 10, false)), score => score.HallOfFameScore.Value == 50);
            }
        }

        /// <summary>A lost online match counts as played and lost, and grants nothing.</summary>
        [Fact]
        public void AnOnlineLossCountsAsLostWithoutAReward()
        {
            using (PlayerRun run = PlayerRun.Returning("loser"))
            {
                JObject account = run.Backend.Accounts.Find("loser");
                Play(run, "normalFightButton", localWins: false);
                Frames.RunUntil(() => Stat(account, "MatchLost") == 1, "The loss was not counted.");
                Frames.RunUntil(() => UnityEngine.Object.FindObjectOfType<MatchResultDialog>() != null, "No result.");

                Assert.Equal(1, Stat(account, "MatchPlayed"));
                Assert.Equal(0, Stat(account, "MatchWon"));
                Assert.Equal(0, (int)account["scoreObject"]["score"]);
            }
        }

        /// <summary>
        /// The profile's stats follow the account: "Next area" and "Unlock all heroes" raise the
        /// areas, stages and heroes; "Reset achievements" sets every stat to 0, as its request says.
        /// </summary>
        [Fact]
        public void StatsFollowTheAccountAndResetAchievementsSetsThem()
        {
            using (PlayerRun run = PlayerRun.Returning("stats"))
            {
                JObject account = run.Backend.Accounts.Find("stats");
                run.ToTheMenu();
                Assert.Equal(1, Stat(account, "AreaUnlocked"));
                Frames.Wait(CheatBackendRequest.SendRequest<BackendUser>("nextArea"));
                Frames.Wait(CheatBackendRequest.SendRequest<BackendUser>("unlockHeroes"));
                Assert.Equal(2, Stat(account, "AreaUnlocked"));
                Assert.Equal(2, Stat(account, "StageUnlocked"));
                Assert.Equal(2, Stat(account, "HeroUnlocked"));

                new UpdateAchievementsCheat("Reset achievements", 0, 0).Execute();
                Frames.RunUntil(() => account["publicProfile"]["playerStatList"].All(stat => (int)stat["counter"] == 0), "The stats were not reset.");
            }
        }

        /// <summary>
        /// A clan costs the data's creation cost; the free hero keys wait their package's reward
        /// duration after a collection; the data's ad-offer package is an offer in the shop.
        /// </summary>
        [Fact]
        public void ClanCostKeyCooldownAndAdOffersComeFromTheData()
        {
            using (PlayerRun run = PlayerRun.Returning("costs", account => account["softCurrency"] = 150))
            {
                JObject account = run.Backend.Accounts.Find("costs");
                run.ToTheMenu();
                Frames.RunUntil(() => GlobalContext.GetService<ShopPackageService>().AdOffers.Count == 1, "No ad offer in the shop.");

                Frames.Wait(CheatBackendRequest.SendRequest<BackendUser>("nextArea"));
                Frames.Wait(CreateClanRequest.SendRequest("Wizards", new ClanModificationData(), false));
                Assert.Equal(150 - GameData.NewPlayerSetup().ClanCreationCost, (int)account["softCurrency"]);

                Frames.Wait(CollectHeroKeysBackendRequest.SendRequest(false));
                Assert.True(GlobalContext.GetModel<IGameState>().User.HeroKeyPackageCooldown.SecondsLeft > 0);
                Assert.ThrowsAny<System.Exception>(() => Frames.Wait(CollectHeroKeysBackendRequest.SendRequest(false)));
            }
        }

        /// <summary>The left-match notice is told by the match/left answer; the next login has nothing to tell.</summary>
        [Fact]
        public void TheLeftMatchNoticeIsToldOnce()
        {
            using (PlayerRun run = PlayerRun.Returning("leaver"))
            {
                run.ToTheMenu();
                Frames.Wait(LeftMatchBackendRequest.SendRequest(false).Then(() => 0));

                // Nothing is kept for the next login to tell again.
                Assert.Equal(0, (int)run.Backend.Accounts.Find("leaver")["lastMatchState"]);
            }
        }

        /// <summary>
        /// "Clear Season Rewards", its popup's buttons: "Only Outdated" clears the reward of a
        /// season the backend no longer has; "All" every season reward.
        /// </summary>
        [Fact]
        public void ClearSeasonRewardsTellsAllFromOutdated()
        {
            using (PlayerRun run = PlayerRun.Returning("seasons", account =>
            {
                JArray slots = (JArray)account["mapSlotList"];
                slots[0]["mapReward"] = new JObject { ["id"] = "a", ["rewardDefinitionId"] = 12, ["seasonId"] = "season-1", ["timeLeft"] = 0, ["heroSlotList"] = new JArray(), ["assignedHeroes"] = new JArray() };
                slots[1]["mapReward"] = new JObject { ["id"] = "b", ["rewardDefinitionId"] = 12, ["seasonId"] = "season-0", ["timeLeft"] = 0, ["heroSlotList"] = new JArray(), ["assignedHeroes"] = new JArray() };
            }))
            {
                JObject account = run.Backend.Accounts.Find("seasons");
                run.ToTheMenu();
                Frames.RunUntil(() => UnityEngine.Object.FindObjectsOfType<MainDialog>(true).Any(dialog => dialog.IsOpen && dialog.IsForeground), "The main dialog did not open.");
                new ClearSeasonRewardsCheat().Execute();
                Frames.Tap("DialogController/PopupDialog(Clone)/buttonContainer/buttonPrefab(Clone)[1]/button");
                Frames.RunUntil(() => SeasonRewards(account) == 1, "Only Outdated did not clear the outdated season reward.");
                Assert.Equal("season-1", (string)account["mapSlotList"][0]["mapReward"]["seasonId"]);

                new ClearSeasonRewardsCheat().Execute();
                Frames.Tap("DialogController/PopupDialog(Clone)/buttonContainer/buttonPrefab(Clone)/button");
                Frames.RunUntil(() => SeasonRewards(account) == 0, "All did not clear every season reward.");
            }
        }

        /// <summary>
        /// From the menu's fight button to a running match; then the opponent (or the user) falls,
        /// as a spell's damage and its kill check make them, and the match finishes through the
        /// game and the room server.
        /// </summary>
        internal static void Play(PlayerRun run, string fightButton, bool localWins)
        {
            run.ToTheMenu();
            Frames.Tap(MapTab + "fightButtonAudioComponent");
            Frames.Tap(MapTab + "areaBossWidget/" + fightButton);
            Frames.RunUntil(() => GlobalContext.IsContextInstalled("MatchContext") && GlobalContext.GetModel<IMatchPlayerInputModel>().InputAllowed, "No match.");
            PlayerService players = GlobalContext.GetService<PlayerService>();
            SuperSpellPlayer loser = localWins ? players.GetOpponentOfLocalPlayer() : players.GetLocalPlayer();
            loser.SetHitpoints(0);
            GlobalContext.GetSignal<PlayerCheckKilledSignal>().Dispatch(loser);
        }

        private static int Stat(JObject account, string key)
        {
            return account["publicProfile"]["playerStatList"].Where(stat => (string)stat["key"] == key).Select(stat => (int)stat["counter"]).FirstOrDefault();
        }

        private static int SeasonRewards(JObject account)
        {
            return account["mapSlotList"].Count(slot => !string.IsNullOrEmpty((string)slot["mapReward"]["seasonId"]));
        }
    }
}
