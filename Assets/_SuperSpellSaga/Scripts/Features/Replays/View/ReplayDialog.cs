/*
 * Replay list dialog. Each time it opens, it reloads stored replays from disk, sorts them and
 * builds one cell per replay, wrapping each replay in a MatchData with its players so the cell can
 * render it and call back to play or share. Playing starts a video-recording match, shows the
 * replay directly, or falls back to a deep link that fetches it, depending on the record toggle
 * and on whether the match holds a playable replay. The dialog can also delete all stored replays
 * and import one pasted into the input field as text.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Replays.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Social.Services;
using Assets._SuperSpellSaga.Scripts.Features.Social.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays.View
{
    public class ReplayDialog : ADialog
    {
        [SerializeField] private ReplayListCellRenderer cellPrefab;
        [SerializeField] private Transform listContainer;

        private List<MatchReplay> replays;
        [SerializeField] private GameObject noReplaysVisuals;

        [SerializeField] private Button deleteReplaysButton;
        [SerializeField] private TMP_InputField replayInput;
        [SerializeField] private Button parseReplayButton;

        [SerializeField]
        private Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets.ToggleWidget recordModeToggle;

        protected override void InitializeView()
        {
            base.InitializeView();
            replays = new List<MatchReplay>();
            deleteReplaysButton.onClick.AddListener(OnDeleteReplays);
            parseReplayButton.onClick.AddListener(ParseReplay);
            // The record toggle starts off; ShowReplay reads it on every play request.
            recordModeToggle.SetState(false);
        }

        protected override void OnClose()
        {
            base.OnClose();
            listContainer.DestroyChildren();
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            RebuildList();
        }

        private void RebuildList()
        {
            // The list is refilled from disk on each rebuild, so a replay written by ParseReplay
            // shows up here.
            replays.Clear();
            LocalReplayStorage.LoadReplaysFromDisk(replays);

            // Destroy only takes effect at the end of the frame, so each child is detached first;
            // without that, childCount would never drop and the loop would not end.
            while (listContainer.transform.childCount > 0)
            {
                var transform = listContainer.transform.GetChild(0);
                transform.SetParent(null);
                Destroy(transform.gameObject);
            }

            // The order comes from MatchReplay's own default comparison.
            replays.Sort();

            noReplaysVisuals.SetActive(replays.Count == 0);
            for (var i = 0; i < replays.Count; i++)
            {
                var replay = replays[i];
                var cell = Instantiate(cellPrefab, listContainer.transform, false);

                var match = new MatchData
                {
                    Id = replay.Id,
                    Version = replay.Version,
                    MatchType = EMatchTypes.Replay,
                    StartTimeUTC = new DateTime(replay.CreationTimestamp),
                    Replay = replay
                };

                foreach (var player in replay.GetPlayers())
                {
                    var matchPlayer = new MatchPlayerData(player, player.Seed, player.Result);
                    match.Players.Add(matchPlayer);
                }

                var cellData = new ReplayCellData();
                cellData.Match = match;

                cell.SetData(cellData);
                cell.SetPlayCallback(ShowReplay);
                cell.SetShareCallback(ShareReplay);
            }
        }

        private void ShowReplay(ReplayCellData cell)
        {
            // In record mode a replay without playable data is ignored; otherwise it becomes a
            // VideoRecordGameMode, and a match loads with participants built by that mode.
            if (recordModeToggle.IsActivated)
            {
                if (cell.Match.HasPlayableReplay())
                {
                    var gameMode = new VideoRecordGameMode(cell.Match.Replay, cell.PlayerTag);
                    GlobalContext.GetSignal<LoadMatchSignal>()
                        .Dispatch(new MatchLoadParameters(gameMode,
                            gameMode.MatchParticipantCreator.CreateMatchParticipants(null, EMatchTypes.Replay)));
                }
            }
            else
            {
                if (cell.Match.HasPlayableReplay())
                {
                    GlobalContext.GetSignal<ShowReplaySignal>().Dispatch(cell.Match, cell.PlayerTag);
                }
                else
                {
                    // Without playable data here, a ReplayLink built from the match version,
                    // player tag and id is dispatched, so the replay is loaded first and then
                    // shown.
                    var deepLink = new ReplayLink(cell.Match.Version, cell.PlayerTag, cell.Match.Id);
                    GlobalContext.GetSignal<LoadAndShowReplaySignal>().Dispatch(deepLink);
                }
            }
        }

        private void ShareReplay(ReplayCellData cell, Vector2 position)
        {
            // Shares the local player's name together with the cell's player tag and match id.
            var yourName = GlobalContext.GetModel<IGameState>().PlayerName;
            GlobalContext.GetService<SharingService>().ShareReplay(yourName, cell.PlayerTag, cell.Match.Id);
        }

        private void OnDeleteReplays()
        {
            // The UI and the in-memory list are cleared before storage, so the empty-state visuals
            // show at once.
            replays.Clear();
            listContainer.DestroyChildren();
            noReplaysVisuals.SetActive(true);
            LocalReplayStorage.DeleteReplays();
        }

        private void ParseReplay()
        {
            var text = replayInput.text;

            try
            {
                var replay = MatchReplay.Deserialize(text);

                // A null result changes nothing and shows no toast; an exception from parsing,
                // saving or rebuilding is logged and reported with a toast.
                if (replay != null)
                {
                    LocalReplayStorage.WriteReplayToDisk(replay);
                    RebuildList();
                    SendAToast(new FixedLocalizedText("Replay added"));
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
                SendAToast(new FixedLocalizedText("Invalid replay data!"));
            }
        }

        /// <summary>
        /// Wraps the message in a ToastVO and dispatches it through the global toast signal.
        /// </summary>
        private void SendAToast(ILocalizedText message)
        {
            var toast = new UISystem.VOs.ToastVO(message);
            GlobalContext.GetSignal<UISystem.Signals.ShowToastSignal>().Dispatch(toast);
        }
    }
}
