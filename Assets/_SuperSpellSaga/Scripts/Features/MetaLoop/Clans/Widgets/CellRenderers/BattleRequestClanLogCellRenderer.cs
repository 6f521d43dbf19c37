/*
 * Renders one clan log entry that carries a battle request. When data is applied, the entry is
 * unwrapped as a BattleRequestClanLogMessage and the requesting member's name is shown. The accept
 * button asks ClanService to start a clan training with that member's tag. The display and the
 * click handler both read the message from the cell's current data, so a click acts on whichever
 * entry the cell holds at that moment.
 */
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Widgets.CellRenderers
{
    public class BattleRequestClanLogCellRenderer : DynamicCellRenderer<ClanLogMessage>
    {
        #region Inspector

        [SerializeField]
        private LocalizedTextComponent nameTxt;

        [SerializeField]
        private BaseButton acceptButton;

        #endregion

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            // The handler reads this.data when it runs, so the listener needs no change when the
            // cell receives a different entry.
            this.acceptButton.AddListener(OnBattleAccepted);
        }

        protected override void OnDataApplied()
        {
            base.OnDataApplied();

            BattleRequestClanLogMessage message = this.data.GetMessage<BattleRequestClanLogMessage>();
            // The name comes from the member's score record inside the message, not from the log
            // entry's Sender.
            this.nameTxt.SetText(new FixedLocalizedText(message.ClanMember.Score.Name.Value));
        }

        private void OnBattleAccepted()
        {
            BattleRequestClanLogMessage message = this.data.GetMessage<BattleRequestClanLogMessage>();
            // The tag passed is the requesting member's tag from the message, resolved again from
            // the current data at click time.
            GlobalContext.GetService<ClanService>().StartClanTraining(message.ClanMember.Tag);
        }
    }
}
