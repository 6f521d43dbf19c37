/*
 * The profile tab that lists the viewed player's replays through ReplayListWidget. It moves the
 * list's share widget into the dialog's overlay container, resets the scroller whenever new data
 * arrives, and saves and restores the list position as the id of the focused match.
 */
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Replays.Services;
using Assets._SuperSpellSaga.Scripts.Features.Replays.View;
using Assets._SuperSpellSaga.Scripts.UISystem.Components;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.Views;
using Assets.GameToolBox.UnityUtilities.UI.Layout;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using UnityEngine;

using GameUtilities.Communication.Registries.impl;


namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile
{
    public class ReplayTabPanel : ProfileTabPanel
    {
        [SerializeField] private ReplayListWidget replayList;
        [SerializeField] private ScrollRectScroller scroller;

        public override void SetDialog(PlayerProfileDialog dialog)
        {
            base.SetDialog(dialog);
            // Passing false keeps the widget's local transform values under the new parent, and
            // the next line then forces its scale to 1.
            replayList.ShareWidget.transform.SetParent(dialog.OverlayContainer, false);
            replayList.ShareWidget.transform.localScale = Vector3.one;
        }

        public override object SerializeState()
        {
            return replayList.GetFocusedMatchId();
        }
        
        public override void RecoverState(object serializedState)
        {
            base.RecoverState(serializedState);
            var matchId = serializedState as string;
            // Null, empty or non-string state leaves the list where it is. Otherwise the list
            // jumps straight to the entry whose match id matches.
            if (!string.IsNullOrEmpty(matchId))
            {
                replayList.Scroller.ScrollToTarget<ReplayCellData>(
                    entry => entry.Match.Id == matchId,
                    ScrollParams.Instant()
                );
            }
        }

        public override void SetData(PublicPlayerProfile profile)
        {
            replayList.SetMatches(
                profile.Score,
                profile.PublicProfile.Matches
            );

            // The scroller is reset each time a profile is loaded.
            scroller.JumpTo(Vector2.one);
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            replayList.UpdateList();
        }
    }
}
