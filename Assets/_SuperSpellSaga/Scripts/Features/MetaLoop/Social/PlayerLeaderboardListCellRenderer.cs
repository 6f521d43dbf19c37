/*
 * Leaderboard row renderer for players. After the base click handling it dispatches
 * ShowPlayerProfileSignal with the row's player tag, asking for the PlayerStats tab.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
    public class PlayerLeaderboardListCellRenderer : BaseLeaderboardListCellRenderer<PlayerLeaderboardCellData>
    {
        protected override void OnClicked()
        {
            base.OnClicked();
            
            GlobalContext.GetSignal<ShowPlayerProfileSignal>().Dispatch(data.PlayerScore.Tag, EPlayerProfileTabs.PlayerStats);
        }
    }
}
