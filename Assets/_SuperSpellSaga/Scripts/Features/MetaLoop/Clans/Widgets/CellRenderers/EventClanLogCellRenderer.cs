/*
 * Renders a generic clan event line. The message text is built by ClanChatService from the event
 * type, the sender's name and the target user's name, so the wording per event type is chosen
 * there rather than here. The button opens the profile of the event's target user, not the sender,
 * on the player stats tab.
 */
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Widgets.CellRenderers
{
    public class EventClanLogCellRenderer : DynamicCellRenderer<ClanLogMessage>
    {
        #region Inspector

        [SerializeField]
        private LocalizedTextComponent messageTxt;

        [SerializeField]
        private BaseButton button;

        #endregion

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            this.button.AddListener(this.OnClicked);
        }

        protected override void OnDataApplied()
        {
            base.OnDataApplied();

            EventClanLogMessage message = this.data.GetMessage<EventClanLogMessage>();
            // Sender and target names are passed separately; which of them appears, and where,
            // depends on how GetEventText formats the given EventType.
            this.messageTxt.SetText(GlobalContext.GetService<ClanChatService>().GetEventText(message.EventType, this.data.Sender.Name, message.TargetUserName));
        }

        private void OnClicked()
        {
            EventClanLogMessage message = this.data.GetMessage<EventClanLogMessage>();
            // The message is unwrapped again at click time, so the profile opened matches the
            // entry currently held by the cell.
            GlobalContext.GetSignal<ShowPlayerProfileSignal>().Dispatch(message.TargetUserTag, EPlayerProfileTabs.PlayerStats);
        }
    }
}
