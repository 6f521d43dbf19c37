/*
 * A leaderboard list cell for one clan that extends the shared leaderboard cell renderer. It adds
 * the clan icon on each data update and, on click, dispatches ShowClanDetailsSignal with the row's
 * clan tag.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Data;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Widgets
{
    public class ClanLeaderboardListCellRenderer : BaseLeaderboardListCellRenderer<ClanLeaderboardCellData>
    {
        [SerializeField] private ClanIconWidget iconWidget;
        
        protected override void OnDataUpdated()
        {
            base.OnDataUpdated();
            // The base handling runs first, and then the icon is taken from the clan in the cell
            // data.
            iconWidget.SetIcon(data.Clan.Icon);
        }

        protected override void OnClicked()
        {
            base.OnClicked();
            GlobalContext.GetSignal<ShowClanDetailsSignal>().Dispatch(data.Tag);
        }
    }
}
