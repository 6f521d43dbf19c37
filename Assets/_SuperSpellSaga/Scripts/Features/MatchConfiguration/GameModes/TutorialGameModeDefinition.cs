using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Controllers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.CardDeck;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using Assets._SuperSpellSaga.Scripts.Game.Match.Conditions;
using Assets.GameToolBox.GameUtilities.Conditions.api;
using Assets.GameToolBox.GameUtilities.Conditions.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes {
    /// <summary>
    /// GameMode for tutorial matches. Currently there is only one tutorial match.
    /// </summary>
    [CreateAssetMenu(fileName = "GameMode_Tutorial", menuName = "SuperSpellSaga/Game Modes/Tutorial Mode")]
    public class TutorialGameModeDefinition : AGameModeDefinition {
        /// <summary>
        /// List of tutorial <see cref="TutorialLevelDefinition"/>s
        /// </summary>
        [SerializeField]
        private List<TutorialLevelDefinition> tutorialLevels;
        /// <summary>
        /// The fallback gamemode. This can be a <see cref="PvPGameModeDefinition"/> and for example have an <see cref="ABot"/> as second player.
        /// </summary>
        [SerializeField]
        private AGameModeDefinition fallbackGameMode;
        /// <summary>
        /// A fresh instance of this prefab is created in every SetupMatch call.
        /// </summary>
        [SerializeField]
        private TutorialController tutorialControllerPrefab;

        /// <summary>
        /// Returns the player's <see cref="EMatchTypes"/>
        /// </summary>
        public override EMatchTypes MatchType => EMatchTypes.TutorialMatch;

        /// <summary>
        /// Tutorial matches require one player.
        /// </summary>
        public override ObscuredInt RequiredPlayerCount => 1;
        /// <summary>
        /// Gets and sets the currently active <see cref="TutorialLevelDefinition"/>.
        /// Always returns the player's last finished Tutorial Level + 1.
        /// </summary>
        public TutorialLevelDefinition CurrentTutorialLevel { get; set; }
        /// <summary>
        /// List of tutorial <see cref="TutorialLevelDefinition"/>s
        /// </summary>
        public List<TutorialLevelDefinition> TutorialLevels {
            get {
                return tutorialLevels;
            }
        }
        /// <summary>
        /// Gets the player's last successfully completed Level
        /// </summary>
        public ObscuredInt PlayerLevelProgress => ObscuredPrefs.GetInt("tutorial_level_index", -1);
        /// <summary>
        /// Returns whether the player has played all tutorial levels
        /// </summary>
        public ObscuredBool HasFinishedTutorial => PlayerLevelProgress > tutorialLevels[tutorialLevels.Count - 1].LevelIndex;

        /// <summary>
        /// Tutorial mode does not support quickmatching. It should always run offline.
        /// </summary>
        public override EConnectionModes ConnectionMode => EConnectionModes.Offline;

        /// <summary>
        /// Finds the latest tutorial level in the definitions that the
        /// </summary>
        private void OnEnable() {
            // Runs when the asset loads, so CurrentTutorialLevel is set before any match uses it.
            UpdateCurrentTutorial();
        }

        /// <summary>
        /// Picks the first level whose LevelIndex is at least the stored progress, or the last
        /// level if none qualifies. Example: with indices 0, 1, 2 and progress 1, it picks 1. The
        /// do-while reads at least one entry, so an empty list throws.
        /// </summary>
        private void UpdateCurrentTutorial() {
            var foundLevel = default(TutorialLevelDefinition);
            var index = 0;

            do {
                foundLevel = tutorialLevels[index++];
            } while(foundLevel.LevelIndex < PlayerLevelProgress && index < tutorialLevels.Count);

            CurrentTutorialLevel = foundLevel;
        }

        public override ICardWaveProvider CreateWaveProvider(SuperSpellPlayer player) {
            if(player.IsLocalPlayer) {
                return CreateLocalPlayerWaveProvider(player);
            }
            else {
                return CreateBotPlayerWaveProvider(player);
            }
        }

        /// <summary>
        /// The level seed and support count drive the bot's deck. Scripted bot waves wrap that deck
        /// only when some are defined.
        /// </summary>
        private ICardWaveProvider CreateBotPlayerWaveProvider(SuperSpellPlayer player) {
            ICardWaveProvider result = new DeckCardWaveProvider(player.CardDeck, CurrentTutorialLevel.RandomSeed, CurrentTutorialLevel.SpawnSupportCount);

            if(CurrentTutorialLevel.PredefinedBotWaves.Count > 0) {
                result = new TutorialCardWaveProvider(CurrentTutorialLevel.PredefinedBotWaves, result);
            }

            return result;
        }

        private ICardWaveProvider CreateLocalPlayerWaveProvider(SuperSpellPlayer localPlayer) {
            ICardWaveProvider result;

            // Attention: This is not players card deck! It is the players case face dealing spells... so in bots scenario, it will cast Fireball every time
            if(CurrentTutorialLevel.PredefinedPlayerDeck.Length > 0) {
                // Every predefined spell becomes a level 1 card, and this deck replaces the
                // player's own deck for the level.
                var deck = new SpellCardDeck();

                foreach(var cs in CurrentTutorialLevel.PredefinedPlayerDeck) {
                    deck.Add(new SimpleSpellCard(
                        spellDefinition: cs,
                        level: 1
                        ));
                }

                result = new DeckCardWaveProvider(deck, CurrentTutorialLevel.RandomSeed, CurrentTutorialLevel.SpawnSupportCount);
            }
            else
                result = new DeckCardWaveProvider(localPlayer.CardDeck, CurrentTutorialLevel.RandomSeed, CurrentTutorialLevel.SpawnSupportCount);

            // Scripted waves sit in front of the deck provider, so the deck supplies cards only
            // where the script does not.
            if(CurrentTutorialLevel.PredefinedWaves.Count > 0) {
                result = new TutorialCardWaveProvider(CurrentTutorialLevel.PredefinedWaves, result);
            }

            return result;
        }

        /// <summary>
        /// No timeout condition: a tutorial ends only when fewer than two participants are alive.
        /// </summary>
        public override List<ICondition> GetWinConditions() {
            return new List<ICondition>() {
                new NotCondition(new EnoughParticipantsAliveCondition(GlobalContext.GetModel<IPlayerModel>(), 2))
            };
        }

        public override List<ICondition> GetTickConditions() {
            return new List<ICondition>() {
                new IsMatchRunningCondition(GlobalContext.GetModel<IMatchStateModel>())
            };
        }

        public override void SetupMatch(SSHMatch match) {
            // A seed of -1 leaves the random generator as it is; any other value makes the level
            // reproducible.
            if(CurrentTutorialLevel.RandomSeed != -1) {
                GlobalContext.GetService<RandomGenerator>().SetSeed(CurrentTutorialLevel.RandomSeed);
            }

            // The tutorial steps are registered and started before the start signal and before the
            // base setup run.
            var tutorial = Instantiate(tutorialControllerPrefab);
            tutorial.RegisterSteps(CurrentTutorialLevel.TutorialSequence);
            tutorial.StartTutorial();

            GlobalContext.GetSignal<StartTutorialMatchSignal>().Dispatch(CurrentTutorialLevel);

            base.SetupMatch(match);
        }

        public override void FinishMatch(MatchResultVO matchResult, String matchId) {
            // Dispatched for every result, won or lost, before progress is saved.
            GlobalContext.GetSignal<FinishTutorialMatchSignal>().Dispatch(CurrentTutorialLevel);
            
            // Winner is null-checked here, unlike the PvP path. A loss keeps the saved progress,
            // so the same level comes up again.
            if(matchResult.Winner != null && matchResult.Winner.IsLocalPlayer) {
                Debug.Log("[Tutorial GameMode] Tutorial level won!");

                // Save previous tutorial index+1
                ObscuredPrefs.SetInt("tutorial_level_index", CurrentTutorialLevel.LevelIndex + 1);
            }

            // Recomputes CurrentTutorialLevel from the just-saved progress so the next match uses
            // the next level.
            UpdateCurrentTutorial();
        }

        public override IArenaProvider GetArenaProvider() {
            return CurrentTutorialLevel.GetArenaProvider();
        }

        /// <summary>
        /// Creates <see cref="IMatchmakingController"/> for the TutorialMode
        /// </summary>
        public override IMatchmakingController MatchmakingController => new TutorialMatchmakingController() { CurrentTutorialLevel = CurrentTutorialLevel };
    }
}
