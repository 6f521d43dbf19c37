using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchIntro;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Results
{
    /// <summary>
    /// The rewarded matches' result screens and the matches' intros, from a returning player's start:
    /// the victory's steps, the defeat's sequence, the intro's players.
    /// </summary>
    [Collection("GlobalContext")]
    public class ResultFlowTests
    {
        private const string MapTab = "DialogController/MainDialog(Clone)/tabView/content/MapTab(Clone)/";

        /// <summary>
        /// On stage 2-1 with 50 of its 100 points, a won random match: a tap past the banner runs
        /// the map progress, whose stage points count from the answer's points before the win by the
        /// points won, and the stage's unlock; the next runs the chest, whose soft currency arrives
        /// as the answer's; the last returns to the menu.
        /// </summary>
        [Fact]
        public void AWonMatchsResultShowsItsMapProgressThenItsChest()
        {
            using (PlayerRun run = PlayerRun.Returning("victor"))
            {
                JObject account = run.Backend.Accounts.Find("victor");
                run.Backend.Accounts.NextArea(account);
                account["stagePoints"] = 50;
                MatchReward reward = null;
                GlobalContext.GetSignal<MatchRewardReceivedSignal>().AddListener(received => reward = received);
                Backend.MapProgressionTests.Win(run, "fightButtonAudioComponent");
                Frames.RunUntil(() => reward != null, "No match reward.");

                ResultTaps.Step();
                int reached = reward.Reward.PreviousProfileState.WorldState.StagePoints + reward.Reward.GetRewardAmount(ERewardType.STAGE_POINTS);
                Frames.RunUntil(() => Frames.Shown(ResultTaps.Victory + "/mapProgressWidget/stagePointsWidget/amountTxt") == reached.ToString(), "The stage points did not count to " + reached + ".");
                Assert.True(Taps.Find(ResultTaps.Victory + "/mapProgressWidget").GetComponent<Animator>().GetBool("IsNewStageUnlock"));
                ResultTaps.Step();
                int soft = reward.Reward.GetRewardAmount(ERewardType.SOFT_CURRENCY);
                Assert.True(soft > 0);
                Frames.RunUntil(() => Frames.Shown(ResultTaps.Victory + "/chestWidget/softCurrencyWidget/amountTxt") == soft.ToString(), "The chest's soft currency did not arrive.");
                ResultTaps.Step();
                Frames.RunUntil(() => GlobalContext.IsContextInstalled("MainMenuContext") && Frames.Open<MainDialog>() != null, "No menu after the result.");
            }
        }

        /// <summary>
        /// A lost random match: the defeat waits for the updated user, runs its sequence to its
        /// animator's continue state, and a tap returns to the menu.
        /// </summary>
        [Fact]
        public void ALostMatchsDefeatRunsItsSequenceAndEndsOnATap()
        {
            using (PlayerRun run = PlayerRun.Returning("defeated"))
            {
                Backend.MatchResultTests.Play(run, "normalFightButton", localWins: false);
                Frames.RunUntil(() => Frames.Open<MatchResultDialog>() != null, "No result.");
                ResultTaps.EndDefeat();
                Frames.RunUntil(() => GlobalContext.IsContextInstalled("MainMenuContext") && Frames.Open<MainDialog>() != null, "No menu after the result.");
            }
        }

        /// <summary>
        /// A random match's intro shows both players' panels before the match starts: each one's
        /// name, as the match's players hold it, and hero.
        /// </summary>
        [Fact]
        public void ARandomMatchsIntroShowsBothPlayersPanels()
        {
            using (PlayerRun run = PlayerRun.Returning("introduced"))
            {
                run.ToTheMenu();
                Frames.Tap(MapTab + "fightButtonAudioComponent");
                Frames.Tap(MapTab + "areaBossWidget/normalFightButton");
                const string Intro = "MatchLoading/PvPMatchIntro(Clone)/";
                Frames.Play(() => !string.IsNullOrEmpty(Frames.Shown(Intro + "opponentView/nameTxt")), 3000);

                PlayerService players = GlobalContext.GetService<PlayerService>();
                Assert.Equal(players.GetLocalPlayer().PlayerProfile.PlayerName, Frames.Shown(Intro + "playerView/nameTxt"));
                Assert.Equal(players.GetOpponentOfLocalPlayer().PlayerProfile.PlayerName, Frames.Shown(Intro + "opponentView/nameTxt"));
                Assert.True(Taps.Find(Intro + "playerView/heroAnchor").GetComponent<HeroAnchor>().HasHero);
                Assert.True(Taps.Find(Intro + "opponentView/heroAnchor").GetComponent<HeroAnchor>().HasHero);
            }
        }
    }
}
