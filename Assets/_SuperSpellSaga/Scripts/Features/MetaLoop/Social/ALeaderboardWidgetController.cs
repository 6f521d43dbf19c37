/*
 * Base controller for leaderboard widgets. Subclasses implement RequestLeaderboard and pass the
 * result to SetLeaderboard, which hides the loading overlay and hands scores and rank changes to
 * the widget; when there is nothing to show they call ShowEmptyLeaderboard. While registered at a
 * widget, it listens for the game-event-ended and user-updated signals. Either signal clears the
 * cached scorings in LeaderboardModel for the boards given to SetBoards. SelectEntry scrolls the
 * widget to the cell whose Tag matches, or clears the selection.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Friends.Views;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social.Leaderboard;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Social.Services;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;
using Assets._SuperSpellSaga.Scripts.Utils;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
    public abstract class ALeaderboardWidgetController<T, U, V> :AWidgetController<V> where T : ALeaderboardCellData where U : BaseLeaderboardListCellRenderer<T> where V : BaseLeaderboardWidget<T, U>
    {
        [SerializeField]
        protected int highscoreEntries = 100;

        /// <summary>
        /// Board types whose cached scorings are cleared on invalidation; null until SetBoards is
        /// called.
        /// </summary>
        private List<string> boards;

        public abstract void RequestLeaderboard(string boardType, bool forceUpdate = false);

        protected override void RegisterAtWidget(V widget)
        {
            base.RegisterAtWidget(widget);
            // Each listener added here is removed in UnregisterFromWidget, so every registration
            // at a widget is matched by a removal.
            GlobalContext.GetSignal<GameEventEndedSignal>().AddListener(OnEventEndResponseReceived);
            GlobalContext.GetSignal<UserUpdatedSignal>().AddListener(OnProfileUpdated);
        }

        protected override void UnregisterFromWidget(V widget)
        {
            base.UnregisterFromWidget(widget);
            GlobalContext.GetSignal<GameEventEndedSignal>().RemoveListener(OnEventEndResponseReceived);
            GlobalContext.GetSignal<UserUpdatedSignal>().RemoveListener(OnProfileUpdated);
        }

        public void SetBoards(params string[] boardTypes)
        {
            // Copies the params array into a new list, so later changes to the caller's array do
            // not change which boards are invalidated.
            boards = new List<string>(boardTypes);
        }

        public void SelectEntry(string tag, float duration = 0f)
        {
            // A null or empty tag means there is no entry to show, so the current selection is
            // cleared instead of scrolling.
            if (string.IsNullOrEmpty(tag))
            {
                Widget.ClearSelection();
                return;
            }
            // Durations up to 0.01 seconds count as instant: 0 or 0.005 jumps straight to the
            // cell, while 0.3 scrolls over 0.3 seconds.
            ScrollParams scrollParams = duration <= 0.01f ? ScrollParams.Instant() : ScrollParams.Create(duration);
            // Scrolls to the cell data whose Tag equals the given tag.
            Widget.Scroller.ScrollToTarget<ALeaderboardCellData>(x => x.Tag == tag, scrollParams);
        }

        public void ShowEmptyLeaderboard()
        {
            Widget.SetLoadingOverlay(false);
            Widget.SetNoEntriesOverlay(true);
        }

        protected void SetLeaderboard(Scoring scoring)
        {
            Widget.SetLoadingOverlay(false);
            Widget.SetScores(scoring.Scores, scoring.RankDelta);
        }

        private void OnProfileUpdated(User user)
        {
            InvalidateScorings();
        }

        private void OnEventEndResponseReceived(string eventId)
        {
            InvalidateScorings();
        }

        private void InvalidateScorings()
        {
            // Clears only the boards registered through SetBoards; both signal handlers land here
            // and ignore their arguments.
            GlobalContext.GetModel<LeaderboardModel>().ClearScorings(boards);
        }
    }

    /// <summary>
    /// Data for one leaderboard row: Rank and RankDelta can be set, the other values are read-only,
    /// and Tag is what SelectEntry matches on.
    /// </summary>
    public abstract class ALeaderboardCellData
    {
        public abstract int Rank { get; set; }
        public abstract int RankDelta { get; set; }
        public abstract int Score { get; }
        public abstract string Tag { get; }
        public abstract string Name { get; }
        public abstract bool IsSelf { get; }
    }
}
