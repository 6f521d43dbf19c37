/*
 * Lists one player's replays with the newest first, or shows an empty-state object when there are
 * none. Each cell renderer gets play and share callbacks when it is created and loses them when it
 * is released. Playing dispatches ShowReplaySignal. Sharing moves one shared ShareWidget to the
 * cell and wires link sharing, plus clan-chat sharing when the local player is in a clan. Both
 * callbacks read the player stored by SetMatches.
 */
using Assets._SuperSpellSaga.Scripts.Features.Replays.View;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;
using Assets._SuperSpellSaga.Scripts.Features.Shop.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Replays.Signals;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Social.Services;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;

using Assets.Source.Prefabed;

using System;
using System.Collections.Generic;
using GameUtilities.Communication.Registries.impl;


namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile
{
    public class ReplayListWidget : DynamicListWidget<ReplayCellData, ReplayListCellRenderer>
    {
        public ShareWidget ShareWidget => shareWidget;
        
        [SerializeField] private GameObject noReplaysVisuals;
        [SerializeField, PrefabLink] private ShareWidget shareWidget;
        
        /// <summary>
        /// The profile owner whose replays are listed. Its name is used for link sharing and its
        /// tag for playback.
        /// </summary>
        private PlayerScore player;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            shareWidget.Hide();
            shareWidget.SetHeaderText(new LocalizedText("label_shareReplay_shareWidget"));
        }

        protected override void OnRendererReleased(ReplayListCellRenderer renderer)
        {
            // Clearing the callbacks keeps a released renderer from calling back into this widget.
            renderer.SetPlayCallback(null);
            renderer.SetShareCallback(null);
        }

        protected override void OnRendererCreated(ReplayListCellRenderer renderer)
        {
            renderer.SetPlayCallback(OnPlayReplay);
            renderer.SetShareCallback(OnShareReplay);
        }

        /// <summary>
        /// The same ShareWidget serves every cell. It is moved to the given position, and its link
        /// callback is replaced on each call.
        /// </summary>
        private void OnShareReplay(ReplayCellData replay, Vector2 position)
        {
            bool hasClan = GlobalContext.GetService<ClanService>().IsClanMember();
            shareWidget.transform.position = position;

            shareWidget.SetLinkShareCallback(() =>
            {
                GlobalContext.Services.Get<SharingService>().ShareReplay(player.Name.Value, replay.PlayerTag, replay.Match.Id);
            });

            if (hasClan)
            {
                // The clan-share callback is set only for clan members, and hasClan is passed on
                // to Show.
                shareWidget.SetClanShareCallback(() =>
                {
                    GlobalContext.GetService<ClanChatService>().ShareReplay(replay.Match, replay.PlayerTag);
                });
            }

            shareWidget.Show(hasClan);
        }

        private void OnPlayReplay(ReplayCellData cell)
        {
            GlobalContext.GetSignal<ShowReplaySignal>().Dispatch(cell.Match, player.Tag);
        }

        /// <summary>
        /// Returns the match id of the focused cell, or null when the layout reports a negative
        /// index. ReplayTabPanel stores this value as its saved state.
        /// </summary>
        public string GetFocusedMatchId()
        {
            int idx = layout.GetFocusedCellIndex();
            if (idx >= 0)
            {
                return listEntries[idx].Match.Id;
            }

            return null;
        }

        public void SetMatches(PlayerScore player, List<MatchData> replays)
        {
            this.player = player;
            // An empty list clears the entries and shows the empty-state object instead of
            // building any cells.
            if (replays.Count == 0)
            {
                Clear();
                noReplaysVisuals.SetActive(true);
                return;
            }

            List<ReplayCellData> entries = new List<ReplayCellData>(replays.Count);
            foreach (MatchData match in replays)
            {
                entries.Add(new ReplayCellData
                {
                    Match = match,
                    PlayerTag = this.player.Tag
                });
            }

            entries.Sort(SortReplays);
            
            noReplaysVisuals.SetActive(false);
            SetEntries(entries);
        }

        /// <summary>
        /// Sorts by StartTimeUTC in descending order, because multiplying by -1 reverses the
        /// comparison. A match with a later start is therefore placed before an earlier one.
        /// </summary>
        private int SortReplays(ReplayCellData x, ReplayCellData y)
        {
            return x.Match.StartTimeUTC.CompareTo(y.Match.StartTimeUTC) * -1;
        }
    }
}
