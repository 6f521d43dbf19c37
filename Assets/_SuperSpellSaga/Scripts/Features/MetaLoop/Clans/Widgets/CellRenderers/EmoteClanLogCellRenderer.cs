/*
 * Renders an emote posted to the clan log. Applying data unwraps the entry as an
 * EmoteClanLogMessage and looks its emote id up in the game database to set the icon. The sender
 * label shows either a localized local-player key or the sender's raw name. The click area opens
 * the sender's profile on the player stats tab. Whether the row belongs to the local player is a
 * prefab setting, not something read from the message.
 */
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using GameUtilities.Communication.Registries.impl;
using global::_SuperSpellSaga.Scripts.Emotes;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Widgets.CellRenderers
{
    public class EmoteClanLogCellRenderer : DynamicCellRenderer<ClanLogMessage>
    {
        #region Inspector

        [SerializeField]
        private Image emoteIcon;

        [SerializeField]
        private LocalizedTextComponent senderTxt;

        [SerializeField]
        private Button clickArea;

        /// <summary>
        /// Set per prefab: when true, the sender label shows the localized local-player text
        /// instead of the sender's name from the entry.
        /// </summary>
        [SerializeField]
        private bool localPlayer;

        #endregion

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            this.clickArea.onClick.AddListener(this.OnClicked);
        }

        protected override void OnDataApplied()
        {
            base.OnDataApplied();

            EmoteClanLogMessage message = this.data.GetMessage<EmoteClanLogMessage>();
            // The emote is resolved by id on every apply, so the icon follows the database
            // definition rather than anything stored in the message.
            EmoteDefinition emote = GlobalContext.GetModel<GameDatabaseModel>().Database.EmoteDatabase.GetEmote(message.EmoteId);

            // When the id is not found, GetEmote yields null and the icon sprite is left
            // unchanged.
            if (emote != null)
            {
                this.emoteIcon.sprite = emote.Icon;
            }

            if (this.localPlayer)
            {
                this.senderTxt.SetText(new LocalizedText("label_localPlayerName_eventLog"));
            }
            else
            {
                this.senderTxt.SetText(new FixedLocalizedText(this.data.Sender.Name));
            }
        }

        private void OnClicked()
        {
            // Opens the sender's profile, not a target user's, on the player stats tab.
            GlobalContext.GetSignal<ShowPlayerProfileSignal>().Dispatch(this.data.Sender.Tag, EPlayerProfileTabs.PlayerStats);
        }
    }
}
