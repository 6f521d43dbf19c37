/*
 * Renders one clan member row with its rank, name, level and score, a background that alternates
 * with rank, and an online marker. The local player always shows Online. Other members of the
 * player's own clan are tracked live through ClanMemberStatusUpdatedSignal, and everyone else
 * shows no marker. OnDataApplied, OnDataReleased and DestroyWidget each remove the signal
 * listener, so a reused cell does not keep reacting to an earlier member.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Data;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using GameUtilities.Communication.Registries.impl;
using UnityUtilities.Extensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class ClanMemberCellRenderer : DynamicCellRenderer<ClanMemberCellData>
    {
        [SerializeField] private LocalizedTextComponent nameTxt;
        [SerializeField] private LocalizedTextComponent memberLevelTxt;
        [SerializeField] private LocalizedTextComponent scoreTxt;
        [SerializeField] private LocalizedTextComponent rankTxt;

        [SerializeField] private GameObject oddBackground;
        [SerializeField] private GameObject evenBackground;
        
        [SerializeField] private Button button;
        
        [SerializeField] private OnlineStatusWidget onlineStatusWidget;
        [SerializeField] private GameObject localPlayerVisuals;

        private Action<ClanMember> clickCallback;
        
        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            button.onClick.AddListener(OnClicked);
        }

        public void SetClickCallback(Action<ClanMember> callback)
        {
            clickCallback = callback;
        }

        protected override void OnDataApplied()
        {
            base.OnDataApplied();
            
            localPlayerVisuals.SetActive(data.ClanMember.IsLocalPlayer);
            // Removing the handler before any add keeps a cell whose data is applied again from
            // registering it twice.
            GlobalContext.GetSignal<ClanMemberStatusUpdatedSignal>().RemoveListener(OnMemberStatusChanged);
            if (data.ClanMember.IsLocalPlayer)
                onlineStatusWidget.SetState(OnlineStatusWidget.States.Online);
            else
            {
                // IsMemberOfPlayerClan is asked with the member's Tag. Only a true result
                // subscribes to status updates and shows Online or Offline.
                var isPlayerMemberOfClan = GlobalContext.GetService<ClanService>().IsMemberOfPlayerClan(data.ClanMember.Tag);
                if (!data.ClanMember.IsLocalPlayer && isPlayerMemberOfClan)
                {
                    GlobalContext.GetSignal<ClanMemberStatusUpdatedSignal>().AddListener(OnMemberStatusChanged);
                    UpdateOnlineState();
                }
                else
                    onlineStatusWidget.SetState(OnlineStatusWidget.States.None);
            }
        }
        
        /// <summary>
        /// Dropping the subscription on release stops a pooled cell from reacting to the member it
        /// showed before.
        /// </summary>
        protected override void OnDataReleased(ClanMemberCellData data)
        {
            base.OnDataReleased(data);
            GlobalContext.GetSignal<ClanMemberStatusUpdatedSignal>().RemoveListener(OnMemberStatusChanged);
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();
            GlobalContext.GetSignal<ClanMemberStatusUpdatedSignal>().RemoveListener(OnMemberStatusChanged);
        }

        protected override void OnDataUpdated()
        {
            base.OnDataUpdated();

            // Rank parity picks the background: rank 4 shows evenBackground, rank 3 shows
            // oddBackground. Either object may be unassigned, hence the checks.
            var isEven = data.MemberRank % 2 == 0;
            if (evenBackground)
                evenBackground.SetActive(isEven);
            
            if (oddBackground)
                oddBackground.SetActive(!isEven);

            rankTxt.SetText(new LocalizedNumber(data.MemberRank));
            nameTxt.SetText(new FixedLocalizedText(data.ClanMember.Score.Name.Value));
            memberLevelTxt.SetText(data.ClanMember.GetLevelText());
            scoreTxt.SetText(new LocalizedNumber(data.ClanMember.Score.Score.Value));
        }

        private void OnClicked()
        {
            clickCallback.TryInvoke(data.ClanMember);
        }

        private void UpdateOnlineState()
        {
            // Any status other than OFFLINE counts as online.
            onlineStatusWidget.SetState(data.ClanMember.Status.status != Chat.Enums.EPlayerStatus.OFFLINE ? OnlineStatusWidget.States.Online : OnlineStatusWidget.States.Offline);
        }

        private void OnMemberStatusChanged(ClanMember member)
        {
            // The signal fires for any member, so only updates whose Tag matches this cell's
            // member change the marker.
            if (member.Tag == data.ClanMember.Tag)
                UpdateOnlineState();
        }
    }
}
