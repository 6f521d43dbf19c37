using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Widgets.CellRenderers
{
    /// <summary>
    /// Clan log entry for the chat lines of one member, either the local player or someone else;
    /// the log combines a sender's following lines into one entry.
    /// </summary>
    public class TextClanLogCellRenderer : DynamicCellRenderer<ClanLogMessage>
    {
        #region Inspector

        [SerializeField]
        private LocalizedTextComponent senderTxt;

        [SerializeField]
        private LocalizedTextComponent memberLevelTxt;

        [SerializeField]
        private LocalizedTextComponent messageTxt;

        /// <summary>
        /// Set per prefab, so one prefab serves own entries and another serves others' entries.
        /// </summary>
        [SerializeField]
        private bool localPlayer;

        #endregion

        protected override void OnDataApplied()
        {
            base.OnDataApplied();

            ITextClanLogMessage message = this.data.GetMessage<ITextClanLogMessage>();

            if (this.localPlayer)
            {
                // Own entries show a localized label instead of the sender's stored name.
                this.senderTxt.SetText(new LocalizedText("label_localPlayerName_eventLog"));
            }
            else
            {
                this.senderTxt.SetText(new FixedLocalizedText(this.data.Sender.Name));
            }

            this.memberLevelTxt.SetText(GlobalContext.GetService<ClanService>().GetMemberLevelName(message.MemberLevel));
            // The text is the member's own, shown as typed.
            this.messageTxt.SetText(new FixedLocalizedText(message.Message));
        }
    }
}
