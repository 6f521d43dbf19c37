/*
 * Fills one recycled row of a match list with a single match record: the local fight date, the two
 * participants, the result visuals and whether play and share are offered. The buttons are wired
 * once in InitializeWidget and forward whatever data is currently bound, together with callbacks
 * the owning list supplies through the two setters. OnDataApplied decides which player sits on the
 * left and judges the result from that player's side. A match whose version is not supported hides
 * both buttons behind an overlay.
 */
#region

using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using UnityEngine;
using UnityUtilities.Extensions;

#endregion

namespace Assets._SuperSpellSaga.Scripts.Features.Replays.View {
    public class ReplayListCellRenderer : DynamicCellRenderer<ReplayCellData> {
        [SerializeField]
        private LocalizedTextComponent durationTxt;

        [SerializeField]
        private LocalizedTextComponent fightDateText;

        [SerializeField]
        private ReplayListCellParticipant left;

        [SerializeField]
        private ReplayListCellParticipant right;

        [SerializeField]
        private BaseButton showButton;

        [SerializeField]
        private BaseButton shareButton;

        [SerializeField]
        private MatchVisuals winner;

        [SerializeField]
        private MatchVisuals draw;

        [SerializeField]
        private MatchVisuals loser;

        [SerializeField]
        private GameObject notSupportedOverlay;

        [SerializeField]
        private Transform shareWidgetAnchor;

        /// <summary>
        /// Null until SetPlayCallback is called; the owner supplies it so each row can start
        /// playback of its bound data.
        /// </summary>
        private Action<ReplayCellData> playCallback;

        private Action<ReplayCellData, Vector2> shareCallback;

        protected override void InitializeWidget() {
            base.InitializeWidget();
            showButton.AddListener(OnShowClicked);
            shareButton.AddListener(OnShareClicked);
        }

        private void OnShareClicked() {
            // The anchor's world position is narrowed to a Vector2, dropping z, so the owner can
            // place the share widget next to this row.
            shareCallback.TryInvoke(data, shareWidgetAnchor.position);
        }

        protected override void OnDataApplied() {
            base.OnDataApplied();
            MatchData match = data.Match;
            fightDateText.SetText(new LocalizedDate(match.StartTimeUTC.ToLocalTime(), true));
            MatchPlayerData localPlayer = null;
            // With a tag, the matching player goes left and the other goes right. For example,
            // Players [A, B] with B's tag gives a copy [A, B]; removing B leaves [A], so A goes
            // right. If no tag matches, the first player is taken as local.
            if (!string.IsNullOrEmpty(data.PlayerTag)) {
                // A pooled copy is edited so that removing the local player never changes
                // match.Players itself.
                var pool = ListPool<MatchPlayerData>.GetCopy(match.Players);
                localPlayer = match.Players.Find(player => string.Equals(player.PlayerTag, data.PlayerTag))
                              ?? pool[0];
                pool.Remove(localPlayer);
                left.SetPlayer(localPlayer);
                right.SetPlayer(pool[0]);
                // The copy goes back to the pool once both sides are set, so it must not be used
                // after this line.
                ListPool<MatchPlayerData>.Pool(pool);
            }
            else {
                // Without a tag, the stored order is kept and the first player's result drives the
                // visuals.
                localPlayer = match.Players[0];
                left.SetPlayer(match.Players[0]);
                right.SetPlayer(match.Players[1]);
            }

            if (localPlayer != null) {
                UpdateResultVisuals(localPlayer.Result);
            }

            // Unsupported versions keep the row visible but remove both actions and show the
            // overlay instead.
            bool supported = data.Match.IsVersionSupported();
            showButton.gameObject.SetActive(supported);
            shareButton.gameObject.SetActive(supported);
            notSupportedOverlay.SetActive(!supported);
        }

        /// <summary>
        /// At most one group is shown: Victory, Defeat and Draw each enable their own group, and
        /// any other result hides all three.
        /// </summary>
        private void UpdateResultVisuals(EMatchResults leftPlayerResult) {
            winner.Show(leftPlayerResult == EMatchResults.Victory);
            loser.Show(leftPlayerResult == EMatchResults.Defeat);
            draw.Show(leftPlayerResult == EMatchResults.Draw);
        }

        public void SetPlayCallback(Action<ReplayCellData> callback) {
            playCallback = callback;
        }

        public void SetShareCallback(Action<ReplayCellData, Vector2> callback) {
            shareCallback = callback;
        }

        private void OnShowClicked() {
            playCallback.TryInvoke(data);
        }

        /// <summary>
        /// A set of objects that are switched on or off together as one result state.
        /// </summary>
        [Serializable]
        private class MatchVisuals {
            [SerializeField]
            private GameObject[] visuals;
            
            public void Show(bool state) {
                foreach (GameObject go in visuals) {
                    go.SetActive(state);
                }
            }
        }
    }
}
