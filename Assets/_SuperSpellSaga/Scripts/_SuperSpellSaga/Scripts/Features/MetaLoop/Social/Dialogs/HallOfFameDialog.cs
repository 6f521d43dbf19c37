/*
 * Shows the "hallOfFame" board through its leaderboard widget. InitializeView prepares the widget
 * and picks the board once, and every OnOpen asks for the board again, so reopening the dialog
 * refreshes it.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

namespace _SuperSpellSaga.Scripts.Features.MetaLoop.Social.Dialogs
{
    /// <summary>
    /// The hall of fame: the "hallOfFame" player board, loaded on every open.
    /// </summary>
    public class HallOfFameDialog : ADialog
    {
        private const string Board = "hallOfFame";

        [SerializeField] private PlayerLeaderboardWidgetController leaderboard;

        protected override void InitializeView()
        {
            // The base setup runs first, so the dialog is prepared before its widget.
            base.InitializeView();
            leaderboard.Initialize();
            leaderboard.SetBoards(Board);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            leaderboard.RequestLeaderboard(Board);
        }
    }
}
