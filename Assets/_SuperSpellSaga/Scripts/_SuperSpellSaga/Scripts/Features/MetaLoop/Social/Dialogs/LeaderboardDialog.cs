using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Social.Leaderboard;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

namespace _SuperSpellSaga.Scripts.Features.MetaLoop.Social.Dialogs
{
    /// <summary>
    /// The player leaderboards ("global" and "local") behind the leaderboard toggle. The board
    /// chosen in the toggle is loaded on open and whenever the choice changes; the clan board
    /// object is switched by the toggle itself.
    /// </summary>
    public class LeaderboardDialog : ADialog
    {
        [SerializeField] private LeaderboardToggleWidget toggleWidget;

        [SerializeField] private PlayerLeaderboardWidgetController playerLeaderboard;

        protected override void InitializeView()
        {
            base.InitializeView();
            playerLeaderboard.Initialize();
            playerLeaderboard.SetBoards("global", "local");
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            toggleWidget.OnLeaderboardSelected += OnLeaderboardSelected;
            OnLeaderboardSelected(toggleWidget.GetSelectedBoardType());
        }

        protected override void OnClose()
        {
            base.OnClose();
            toggleWidget.OnLeaderboardSelected -= OnLeaderboardSelected;
        }

        private void OnLeaderboardSelected(string boardType)
        {
            if (boardType == "global" || boardType == "local")
            {
                playerLeaderboard.RequestLeaderboard(boardType);
            }
        }
    }
}
