/*
 * Defines the settings every match mode shares and the hooks each mode fills in to run a match.
 * Serialized fields are exposed only through read-only properties, most of them in anti-cheat
 * obscured types. Subclasses must supply the match type, player count, connection mode, win and
 * tick conditions, the card wave provider and the arena. Optional hooks fall back to defaults:
 * finishing a match does nothing, and participant creation and matchmaking return null. SetupMatch
 * connects a match to these hooks by building its ticker and conditions. The definition is its own
 * grid creator and sizes grids from its grid configuration.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.SpellChainRules;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Controllers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchIntro;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using Assets.GameToolBox.GameUtilities.Conditions.api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using System.Collections.Generic;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes
{
    /// <summary>
    /// Holds all settings of a Multiplayer match <br/>
    /// If new settings are added, they must first added to GameModeProvider, 
    /// then to the server and then an NEW GameConfiguration must be created (delete old one)
    /// </summary>
    public abstract class AGameModeDefinition : ADefinition, IGameMode, IGridCreator
    {
        [SerializeField] private ObscuredBool shouldReplaceWithBot = true;
        [SerializeField] private float maxInactiveTime = 10f;
        [SerializeField] private ObscuredBool canPlayOffline = true;
        [SerializeField] private string gameModeName;
        [SerializeField] private ObscuredBool recordReplay;
        [SerializeField] private MatchGridDefinition gridConfiguration;
        [SerializeField] private MatchLevelingDefinition levelingConfig;
        [SerializeField] private MatchResultDefinition resultConfig;
        [SerializeField] private ObscuredBool isMatchPauseable;
        [SerializeField] private ObscuredBool hasAudience;
        [SerializeField] private ObscuredBool withRewards;
        [SerializeField] private ObscuredBool withTreasureBox;
        [SerializeField] private ObscuredBool providesStagePoints;
        /// <summary>
        /// Match phase ticks; both subclasses in this document use MatchPhaseDrawTick as the tick
        /// count for their MatchTimeoutCondition.
        /// </summary>
        [SerializeField] private ObscuredInt matchPhaseSuddenDeathTick;
        [SerializeField] private ObscuredInt matchPhaseDrawTick;
        /// <summary>
        /// Stored as an asset path, not a reference; GetIntroView loads it on demand through the
        /// asset loading service.
        /// </summary>
        [SerializeField] [AssetPath(typeof(MatchIntroView))] private string matchIntroPrefab;

        [SerializeField] private ObscuredInt activeSpellBreakTurnDelay;
        /// <summary>
        /// Each mode fixes these in code rather than in the asset; both the area boss and bot modes
        /// require one player.
        /// </summary>
        public abstract ObscuredInt RequiredPlayerCount { get; }
        public abstract EMatchTypes MatchType { get; }
        public abstract EConnectionModes ConnectionMode { get; }

        public ObscuredInt ActiveSpellBreakTurnDelay => activeSpellBreakTurnDelay;
        public ObscuredBool ReplaceWithBot => shouldReplaceWithBot;
        public float MaxInactiveTime => maxInactiveTime;
        public ObscuredBool CanPlayOffline => canPlayOffline;

        /// <summary>
        /// Read by SetupMatch each time it runs; the subclasses here build a new list with new
        /// condition objects on every call.
        /// </summary>
        public abstract List<ICondition> GetWinConditions();

        /// <summary>
        /// These become the conditions of the MatchTicker that SetupMatch creates.
        /// </summary>
        public abstract List<ICondition> GetTickConditions();

        /// <summary>
        /// Called once per player; the subclasses here seed the provider with that player's deck
        /// and seed.
        /// </summary>
        public abstract ICardWaveProvider CreateWaveProvider(SuperSpellPlayer player);

        public abstract IArenaProvider GetArenaProvider();

        public ObscuredBool RecordReplay => recordReplay;
        public ObscuredBool ProvidesStagePoints => providesStagePoints;
        public ObscuredBool WithRewards => withRewards;

        public ObscuredString Name => gameModeName;

        /// <summary>
        /// Virtual so a mode can build other grids; the base version requires gridConfiguration to
        /// be assigned in the asset.
        /// </summary>
        public virtual GameGrid CreateGrid(SuperSpellPlayer owner) =>
                        new(owner, gridConfiguration.GridWidth, gridConfiguration.GridHeight);

        public MatchGridDefinition GridConfiguration => gridConfiguration;
        public MatchResultDefinition ResultConfig => resultConfig;
        public MatchLevelingDefinition LevelingConfig => levelingConfig;

        public ObscuredBool IsMatchPauseable => isMatchPauseable;

        public ObscuredBool HasAudience => hasAudience;

        /// <summary>
        /// Returns the definition itself, so grid creation always goes through CreateGrid,
        /// including any subclass override.
        /// </summary>
        public IGridCreator GridCreator => this;

        /// <summary>
        /// Builds a new default rule set on each access; override it to change how spells chain.
        /// </summary>
        public virtual ISpellChainRuleSet SpellChainRuleSet => new DefaultSpellChainRuleSet();

        /// <summary>
        /// By default a mode has no turn conditions, so SetupMatch passes an empty list.
        /// </summary>
        public virtual List<ICondition> GetTurnConditions() => new();

        /// <summary>
        /// The tick conditions go into a new ticker, and the win and turn conditions go to the
        /// match. Because the getters are called here, each setup gets condition objects bound to
        /// the models that GlobalContext holds at that moment.
        /// </summary>
        public virtual void SetupMatch(SSHMatch match)
        {
            MatchTicker ticker = new MatchTicker(GetTickConditions());
            match.SetConditions(GetWinConditions(), GetTurnConditions());
            match.SetMatchTicker(ticker);
        }

        public ObscuredBool WithTreasureBox => withTreasureBox;
        public ObscuredInt MatchPhaseSuddenDeathTick => matchPhaseSuddenDeathTick;
        public ObscuredInt MatchPhaseDrawTick => matchPhaseDrawTick;

        /// <summary>
        /// Creates a new default result creator on each access and cannot be overridden.
        /// </summary>
        public IMatchResultCreator MatchResultCreator => new DefaultMatchResultCreator();
        /// <summary>
        /// Does nothing by default; each mode overrides it to report results, rewards and replays.
        /// </summary>
        public virtual void FinishMatch(MatchResultVO matchResult, string matchId) { }

        /// <summary>
        /// Resolves the loading service from GlobalContext on each call and loads the intro view
        /// from matchIntroPrefab.
        /// </summary>
        public MatchIntroView GetIntroView() => GlobalContext.GetService<AssetLoadingService>().LoadAsset<MatchIntroView>(matchIntroPrefab);

        public virtual IMatchLoader GetMatchLoader() => new MatchLoader();
        /// <summary>
        /// Null by default; both modes here override the participant creator, and only the area
        /// boss mode overrides the matchmaking controller.
        /// </summary>
        public virtual IMatchParticipantCreator MatchParticipantCreator => null;
        public virtual IMatchmakingController MatchmakingController => null;
    }
}
