using System;
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using GameUtilities.Communication.Registries.impl;
using SuperSpellSaga.Tests.Tutorial;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.MatchViews
{
    /// <summary>
    /// The match's own views (the match UI's per-player views, the tutorial controller's grid path)
    /// in the first tutorial level, played from the player's start: its dialogues tapped on, its
    /// paths swiped as shown.
    /// </summary>
    [Collection("GlobalContext")]
    public class MatchViewsTests
    {
        private readonly Queue<List<GridCoordinates>> paths = new Queue<List<GridCoordinates>>();
        private readonly List<string> lines = new List<string>();

        [Fact]
        public void BothPlayersHitPointsAndManaLevelsShowAsTheMatchHoldsThem()
        {
            using (PlayerRun run = Start())
            {
                Play(() => GlobalContext.IsContextInstalled("MatchContext") && GlobalContext.GetService<PlayerService>().GetLocalPlayer() != null, "No tutorial match.");
                SuperSpellPlayer user = GlobalContext.GetService<PlayerService>().GetLocalPlayer();
                SuperSpellPlayer opponent = GlobalContext.GetService<PlayerService>().GetOpponentOfLocalPlayer();
                Play(() => Shows(user, "playerUI") && Shows(opponent, "opponentUI"), "The players' hit points and levels did not show.");

                // The user's paths hit the opponent and bring the user's mana to the next level.
                Play(() => opponent.Hitpoints < opponent.MaxHitpoints && user.Level > 1, "No hit and no level up.");
                Play(() => Shows(user, "playerUI") && Shows(opponent, "opponentUI"), "The hit points and levels shown are not the match's.");
            }
        }

        [Fact]
        public void TheFirstTutorialLevelShowsEachGridPathUntilItIsSwiped()
        {
            using (PlayerRun run = Start())
            {
                for (int shown = 0; shown < 2; shown++)
                {
                    // The step shows its path: the tutorial controller's marker goes down on it.
                    Play(() => paths.Count > 0, "No grid path.");
                    TutorialGridPathVisualizer marker = UnityEngine.Object.FindObjectOfType<TutorialGridPathVisualizer>();
                    Assert.NotNull(marker);
                    GameObject visuals = (GameObject)typeof(TutorialGridPathVisualizer).GetField("visuals", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(marker);
                    Play(() => visuals.activeInHierarchy, "The grid path did not show.");

                    // Swiped as shown, it hides.
                    Play(() => paths.Count == 0 && !visuals.activeInHierarchy, "The grid path did not hide.");
                }
            }
        }

        /// <summary>A new player's start, the agreement accepted: the tutorial match loads.</summary>
        private PlayerRun Start()
        {
            PlayerRun run = PlayerRun.Start();
            GlobalContext.GetSignal<ShowGridPathSignal>().AddListener(path => paths.Enqueue(path.Coordinates.ToList()));
            run.AcceptAgreement();
            return run;
        }

        /// <summary>Frames until the condition holds, the dialogues tapped on and each shown path swiped.</summary>
        private void Play(Func<bool> done, string failure)
        {
            for (int i = 0; i < 20000 && !done(); i++)
            {
                Engine.Frame();
                if (!Taps.MoveFinger() && !TutorialFlowTests.TapDialogue(lines) && paths.Count > 0 && TutorialFlowTests.Swipe(paths.Peek()))
                {
                    paths.Dequeue();
                }
                if (i % 20 == 19)
                {
                    System.Threading.Thread.Sleep(1);
                }
            }
            Assert.True(done(), failure);
        }

        /// <summary>
        /// The side's hit points as the player's, and its mana level bar in slices of the XP the
        /// player's level asks.
        /// </summary>
        private static bool Shows(SuperSpellPlayer player, string side)
        {
            string ui = "GameUI(Clone)/IngameUI/" + side + "/";
            GameObject slices = Taps.Find(ui + "informationPanel/manaLevelProgressBar/sliceContainer");
            int levelXp = GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.LevelingConfig.GetRequiredLevelUpXp(player.Level);
            return Taps.Find(ui + "hitpointsPanel/hitPointsTxt") != null && Frames.Shown(ui + "hitpointsPanel/hitPointsTxt") == ((int)player.Hitpoints).ToString()
                && slices != null && slices.transform.childCount == levelXp;
        }
    }
}
