/*
 * Collects what is needed to rebuild a match while it is played, then packs it into a MatchReplay.
 * StartRecording subscribes to global signals. Scheduled and registered player actions both go
 * into one list in arrival order, emotes are stamped with the current match tick, and a finished
 * signal stores the result. Finishing or quitting stops recording. GenerateReplay then reads the
 * match configuration, players, tick state and tick service from GlobalContext at the moment it is
 * called, so those must still describe the recorded match. The lists are never cleared, so
 * starting again on the same instance keeps appending.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.Emotes.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Emotes.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays {
    public class MatchRecorder : IDisposable {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(MatchRecorder));

        /// <summary>
        /// Both action signals feed this one list, so scheduled and player actions are interleaved
        /// in the order the signals fired.
        /// </summary>
        private readonly List<IAction> recordedActions;
        private readonly List<ReplayEmote> emotes;
        /// <summary>
        /// Stays null when the match is quit rather than finished, and GenerateReplay then marks
        /// every player as Defeat.
        /// </summary>
        private MatchResultVO matchResult;

        public bool IsRecording { get; private set; }

        public MatchRecorder() {
            recordedActions = new List<IAction>();
            emotes = new List<ReplayEmote>();
        }

        /// <summary>
        /// The IsRecording guard keeps each subscription paired with its removal in StopRecording.
        /// A second call while already recording adds nothing.
        /// </summary>
        public void StartRecording() {
            if (!IsRecording) {
                LOGGER.LogInfo("Start recording");
                IsRecording = true;
                GlobalContext.GetSignal<ScheduleActionSignal>().AddListener(RecordAction);
                GlobalContext.GetSignal<RegisterPlayerActionSignal>().AddListener(RecordAction);
                GlobalContext.GetSignal<ShowMatchEmoteSignal>().AddListener(OnShowEmote);
                GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(OnMatchFinished);
                GlobalContext.GetSignal<MatchQuitSignal>().AddListener(OnQuitMatch);
            }
        }

        public void StopRecording() {
            if (IsRecording) {
                LOGGER.LogInfo("Stopped recording");
                IsRecording = false;
                GlobalContext.GetSignal<ScheduleActionSignal>().RemoveListener(RecordAction);
                GlobalContext.GetSignal<RegisterPlayerActionSignal>().RemoveListener(RecordAction);
                GlobalContext.GetSignal<ShowMatchEmoteSignal>().RemoveListener(OnShowEmote);
                GlobalContext.GetSignal<MatchFinishedSignal>().RemoveListener(OnMatchFinished);
                GlobalContext.GetSignal<MatchQuitSignal>().RemoveListener(OnQuitMatch);
            }
        }

        /// <summary>
        /// Stopping here removes the listeners that the global signals hold on this instance.
        /// </summary>
        public void Dispose() {
            StopRecording();
        }

        public MatchReplay GenerateReplay() {
            MatchReplay replay = new MatchReplay();
            IMatchConfigurationModel matchConfigurationModel = GlobalContext.GetModel<IMatchConfigurationModel>();
            IGameMode gameMode = matchConfigurationModel.GameMode;
            replay.SetId(matchConfigurationModel.MatchId);
            // Creation time is stored as UTC ticks. LocalReplayStorage builds file names from it,
            // and MatchReplay sorts by it.
            replay.SetCreationTime(DateTime.UtcNow.Ticks);
            replay.SetVersion(GameVersion.ReplayVersion);
            replay.SetGameMode((int)gameMode.Id);
            replay.SuddenDeathTick = (int)gameMode.MatchPhaseSuddenDeathTick;
            replay.DrawTick = (int)gameMode.MatchPhaseDrawTick;
            replay.SetArena(gameMode.GetArenaProvider().GetArenaAssetPath());

            List<ReplayPlayerProfile> players = new List<ReplayPlayerProfile>();
            IPlayerModel playerModel = GlobalContext.GetModel<IPlayerModel>();
            ICollection<SuperSpellPlayer> matchPlayers = playerModel.GetPlayers();
            foreach (SuperSpellPlayer matchPlayer in matchPlayers) {
                // With no stored result every player gets Defeat, and with a draw every player
                // gets Draw. Otherwise only the player equal to Winner gets Victory. For example,
                // with two players where A won, A is Victory and B is Defeat.
                EMatchResults result = EMatchResults.Defeat;
                if (matchResult != null) {
                    if (matchResult.IsDraw) {
                        result = EMatchResults.Draw;
                    } 
                    else if (matchResult.Winner == matchPlayer) {
                        result = EMatchResults.Victory;
                    }
                }
                players.Add(ReplayPlayerProfile.Create(matchPlayer, result));
            }
            replay.SetPlayers(players);

            // Actions are encoded into Base64 strings at this point and the emote list is copied,
            // so the replay holds its own lists.
            replay.SetActions(recordedActions);
            replay.SetEmotes(emotes);

            IMatchStateModel matchStateModel = GlobalContext.GetModel<IMatchStateModel>();
            // The end tick is the tick at the time of this call, not at the finished signal. The
            // duration is the tick service's time for that many ticks, narrowed to float.
            int matchEndTick = (int)matchStateModel.CurrentTick;
            MatchTickService tickService = GlobalContext.GetService<MatchTickService>();
            float matchDuration = (float)tickService.GetTickDuration(matchEndTick);
            replay.SetDuration(matchEndTick, matchDuration);
            return replay;
        }

        private void RecordAction(IAction action) {
            recordedActions.Add(action);
        }

        private void OnShowEmote(MatchEmoteVO emoteVo) {
            // Each emote keeps the sender's match player id and the tick that was current when the
            // signal fired.
            emotes.Add(new ReplayEmote {
                EmoteId = emoteVo.EmoteId,
                MatchPlayerId = emoteVo.Player.MatchPlayerId,
                Tick = (int)GlobalContext.GetModel<IMatchStateModel>().CurrentTick
            });
        }

        /// <summary>
        /// Stores the result before stopping. Stopping removes this listener, so a later finished
        /// signal is not seen unless recording starts again.
        /// </summary>
        private void OnMatchFinished(MatchResultVO result) {
            matchResult = result;
            StopRecording();
        }

        private void OnQuitMatch() {
            StopRecording();
        }
    }
}
