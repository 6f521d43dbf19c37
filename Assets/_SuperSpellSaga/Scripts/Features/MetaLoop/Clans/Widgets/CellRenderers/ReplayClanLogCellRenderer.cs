/*
 * Renders a replay shared in the clan log by embedding a ReplayListCellRenderer. Initialisation
 * wires the embedded cell's play and share callbacks and the click area. Each applied entry builds
 * a ReplayCellData from the ReplayClanLogMessage's match and user tag. Play dispatches a
 * LoadAndShowReplaySignal with a link built from the match. Share positions the ShareWidget
 * supplied through SetShareWidget, which must be set before a share click; link sharing is always
 * offered, clan sharing only to clan members.
 */
using System;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using Assets.Source.Prefabed;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Replays.View;
using Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Social.Services;
using Assets._SuperSpellSaga.Scripts.Features.Social.Signals;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Widgets.CellRenderers
{
    public class ReplayClanLogCellRenderer : DynamicCellRenderer<ClanLogMessage>
    {
        #region Inspector

        [SerializeField]
        private LocalizedTextComponent senderTxt;

        [SerializeField]
        private LocalizedTextComponent messageTxt;

        [PrefabLink]
        [SerializeField]
        private ReplayListCellRenderer replayCell;

        [SerializeField]
        private Button clickArea;

        #endregion

        /// <summary>
        /// Not serialized; supplied from outside through SetShareWidget and reused for every share
        /// started from this cell.
        /// </summary>
        private ShareWidget shareWidget;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            this.messageTxt.SetText(new LocalizedText("label_replayDesc_eventLog"));
            // The embedded cell calls back with its own ReplayCellData, so play and share use the
            // replay data rather than this.data.
            this.replayCell.SetPlayCallback(this.OnPlayReplay);
            this.replayCell.SetShareCallback(this.OnShareReplay);
            this.clickArea.onClick.AddListener(this.OnClicked);
        }

        private void OnClicked()
        {
            // The whole-row click opens the sender's profile on the replays tab, separate from the
            // embedded cell's play and share actions.
            GlobalContext.GetSignal<ShowPlayerProfileSignal>().Dispatch(this.data.Sender.Tag, EPlayerProfileTabs.Replays);
        }

        private void OnPlayReplay(ReplayCellData cell)
        {
            // The link carries the match version, the replay's player tag and the match id, all
            // taken from the embedded cell's data.
            ReplayLink link = new ReplayLink(cell.Match.Version, cell.PlayerTag, cell.Match.Id);
            GlobalContext.GetSignal<LoadAndShowReplaySignal>().Dispatch(link);
        }

        protected override void OnDataApplied()
        {
            base.OnDataApplied();

            ReplayClanLogMessage message = this.data.GetMessage<ReplayClanLogMessage>();
            this.senderTxt.SetText(new FixedLocalizedText(this.data.Sender.Name));

            // PlayerTag is set from the message's UserTag, and that tag, not the entry's Sender
            // tag, flows on to both play and share.
            ReplayCellData cellData = new ReplayCellData();
            cellData.Match = message.Match;
            cellData.PlayerTag = message.UserTag;
            this.replayCell.SetData(cellData);
        }

        public void SetShareWidget(ShareWidget widget)
        {
            this.shareWidget = widget;
        }

        private void OnShareReplay(ReplayCellData replay, Vector2 position)
        {
            // Read once per share click; the same value decides whether a clan callback is set and
            // is also passed to Show.
            bool isClanMember = GlobalContext.GetService<ClanService>().IsClanMember();

            // The Vector2 position converts implicitly to a Vector3 with z set to 0 before it is
            // assigned.
            this.shareWidget.transform.position = position;
            // The player name is read when the link share is chosen, not when the widget is
            // opened.
            this.shareWidget.SetLinkShareCallback(() =>
            {
                string playerName = GlobalContext.GetModel<IGameState>().PlayerName;
                GlobalContext.Services.Get<SharingService>().ShareReplay(playerName, replay.PlayerTag, replay.Match.Id);
            });

            // Only clan members get a clan share callback; Show receives the same flag so the
            // widget knows which options apply.
            if (isClanMember)
            {
                this.shareWidget.SetClanShareCallback(() =>
                {
                    GlobalContext.GetService<ClanChatService>().ShareReplay(replay.Match, replay.PlayerTag);
                });
            }

            this.shareWidget.Show(isClanMember);
        }
    }
}
