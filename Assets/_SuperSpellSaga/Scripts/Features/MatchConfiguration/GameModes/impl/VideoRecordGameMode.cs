/*
 * Turns a stored MatchReplay into an offline game mode that plays the replay back. The constructor
 * finds the replay's game mode in the game database. Grid, leveling, rule set, intro view and
 * related settings are passed through to that mode. The replay mode overrides the match flags
 * itself, so it records no replay and gives no rewards, treasure box or stage points. SetupMatch
 * lets the wrapped mode set up the match first, then schedules every recorded action and emote.
 * Participants come from a ReplayMatchParticipantCreator, and the arena comes from the asset path
 * stored in the replay.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchIntro;
using Assets._SuperSpellSaga.Scripts.Features.Replays;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl
{
    public class VideoRecordGameMode : IGameMode
    {
        #region Fields

        private readonly MatchReplay replay;
        private readonly string localPlayerTag;
        private readonly IGameMode gameMode;
        private readonly MatchResultDefinition matchResultDefinition;
        /// <summary>
        /// Built once from the replay and the local player tag, and returned by
        /// MatchParticipantCreator.
        /// </summary>
        private ReplayMatchParticipantCreator matchParticipantCreator;

        #endregion


        #region Getter

        public string LocalPlayerTag
        {
            get { return localPlayerTag; }
        }

        public MatchReplay Replay
        {
            get { return replay; }
        }

        #endregion

        #region Constructor

        public VideoRecordGameMode(MatchReplay replay, string localPlayerTag)
        {
            this.replay = replay;
            this.localPlayerTag = localPlayerTag;
            matchParticipantCreator = new ReplayMatchParticipantCreator(replay, localPlayerTag);
            // The wrapped game mode is looked up by the replay's GameModeId. The result definition
            // comes from the database default, not from that game mode.
            var database = GlobalContext.GetModel<GameDatabaseModel>().Database.GameModeDatabase;
            gameMode = database.GetGameMode(replay.GameModeId);
            matchResultDefinition = database.DefaultResultDefinition;
        }
        #endregion

        #region IGameMode Interface
        /// <summary>
        /// A fixed id of -1, separate from the ids of modes in the database.
        /// </summary>
        public ObscuredInt Id => -1;
        /// <summary>
        /// For example, a wrapped mode named "Duel" gives "Replay - Duel".
        /// </summary>
        public ObscuredString Name => "Replay - " + gameMode.Name;
        public ObscuredBool RecordReplay => false;
        public ObscuredBool ProvidesStagePoints => false;
        public ObscuredBool WithRewards => false;
        public ObscuredBool WithTreasureBox => false; 
        public EConnectionModes ConnectionMode => EConnectionModes.Offline;
        public ObscuredInt RequiredPlayerCount => 1;
        /// <summary>
        /// The sudden death and draw ticks come from the replay, so the phases change at the ticks
        /// they had when the replay was recorded.
        /// </summary>
        public ObscuredInt MatchPhaseSuddenDeathTick => replay.SuddenDeathTick;
        public ObscuredInt MatchPhaseDrawTick => replay.DrawTick;
        public MatchGridDefinition GridConfiguration => gameMode.GridConfiguration;
        public MatchLevelingDefinition LevelingConfig => gameMode.LevelingConfig;
        public MatchResultDefinition ResultConfig => matchResultDefinition;
        public ObscuredBool IsMatchPauseable => true;
        public ObscuredBool HasAudience => gameMode.HasAudience;
        public ISpellChainRuleSet SpellChainRuleSet => gameMode.SpellChainRuleSet;
        public IGridCreator GridCreator => gameMode.GridCreator;
        public IMatchResultCreator MatchResultCreator => gameMode.MatchResultCreator;

        /// <summary>
        /// Order matters here. The wrapped mode sets up the match before any recorded action is
        /// scheduled.
        /// </summary>
        public void SetupMatch(SSHMatch match)
        {
            gameMode.SetupMatch(match);
            var scheduleAction = GlobalContext.GetSignal<ScheduleActionSignal>();

            // Each recorded action is dispatched through ScheduleActionSignal, so its listeners
            // schedule it.
            foreach (var action in replay.GetActions())
            {
                scheduleAction.Dispatch(action);
            }
            //Schedule Emotes
            var tickService = GlobalContext.GetService<MatchTickService>();
            // Each emote is registered to run ShowEmote at its recorded tick through
            // MatchTickService.
            foreach (var emote in replay.Emotes)
            {
                tickService.ExecuteInTick(emote.Tick, emote.ShowEmote);
            }
        }

        /// <summary>
        /// Only writes a log message. No result is processed, which fits with WithRewards being
        /// false.
        /// </summary>
        public void FinishMatch(MatchResultVO matchResult, string matchId)
        {
            Debug.Log("MATCH FINISHED!");
        }

        /// <summary>
        /// A new RuntimeArenaProvider is made on each call, using the arena path stored in the
        /// replay.
        /// </summary>
        public IArenaProvider GetArenaProvider()
        {
            return new RuntimeArenaProvider(replay.ArenaAssetPath);
        }

        public EMatchTypes MatchType => EMatchTypes.Replay;

        public MatchIntroView GetIntroView()
        {
            return gameMode.GetIntroView();
        }

        /// <summary>
        /// Player input and cheats are both turned off, so only the scheduled replay actions affect
        /// the match.
        /// </summary>
        public IMatchLoader GetMatchLoader()
        {
            return new MatchLoader()
            {
                InputEnabled = false,
                AllowCheats = false
            };
        }

        public ObscuredBool ReplaceWithBot => gameMode.ReplaceWithBot;

        /// <summary>
        /// Returns null, so this mode has no matchmaking. It is virtual so a subclass can supply a
        /// controller.
        /// </summary>
        public virtual IMatchmakingController MatchmakingController => null;

        public IMatchParticipantCreator MatchParticipantCreator => matchParticipantCreator;

        /// <summary>
        /// float.MaxValue sets no practical limit on inactivity during playback.
        /// </summary>
        public float MaxInactiveTime => float.MaxValue;

        public ObscuredBool CanPlayOffline => false;

        public ObscuredInt ActiveSpellBreakTurnDelay => gameMode.ActiveSpellBreakTurnDelay;

        #endregion

    }
}
