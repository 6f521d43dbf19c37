/*
 * Renders a clan log entry announcing that a user joined. The fixed message text is set once at
 * initialisation because it does not depend on the entry. Each applied entry only supplies the
 * joining user's name, taken from the EventClanLogMessage target fields. The button opens that
 * same user's profile on the player stats tab.
 */
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Widgets.CellRenderers
{
    public class JoinEventClanLogCellRenderer : DynamicCellRenderer<ClanLogMessage>
    {
        #region Inspector

        [SerializeField]
        private LocalizedTextComponent nameTxt;

        [SerializeField]
        private LocalizedTextComponent messageTxt;

        [SerializeField]
        private BaseButton button;

        #endregion

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            this.button.AddListener(this.OnClicked);
            // Set here rather than in OnDataApplied because the key is the same for every entry
            // this cell shows.
            this.messageTxt.SetText(new LocalizedText("label_joinEvent_eventLog"));
        }

        protected override void OnDataApplied()
        {
            base.OnDataApplied();

            EventClanLogMessage message = this.data.GetMessage<EventClanLogMessage>();
            // The name shown is the event's target user, not the log entry's sender; the click
            // handler below uses the matching target tag.
            this.nameTxt.SetText(new FixedLocalizedText(message.TargetUserName));
        }

        private void OnClicked()
        {
            EventClanLogMessage message = this.data.GetMessage<EventClanLogMessage>();
            GlobalContext.GetSignal<ShowPlayerProfileSignal>().Dispatch(message.TargetUserTag, EPlayerProfileTabs.PlayerStats);
        }
    }
}
