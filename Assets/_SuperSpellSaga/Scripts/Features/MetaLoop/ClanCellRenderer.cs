/*
 * Renders one clan as a row in a list. When the cell receives a Clan, it fills in the icon, name,
 * member count and score. A button click passes that same Clan to whatever callback the owning
 * list has set.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using UnityUtilities.Extensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class ClanCellRenderer : DynamicCellRenderer<Clan>
    {
        [SerializeField] private ClanIconWidget     iconWidget;
        [SerializeField] private LocalizedTextComponent nameTxt;
        [SerializeField] private LocalizedTextComponent memberCountTxt;
        [SerializeField] private LocalizedTextComponent scoreTxt;
        
        [SerializeField] private Button button;

        /// <summary>
        /// Set by the owning list when the renderer is created and set back to null when the list
        /// releases the cell.
        /// </summary>
        private Action<Clan> clickCallback;
        
        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            button.onClick.AddListener(OnClicked);
        }

        public void SetClickCallback(Action<Clan> callback)
        {
            clickCallback = callback;
        }

        private void OnClicked()
        {
            clickCallback.TryInvoke(data);
        }

        protected override void OnDataUpdated()
        {
            base.OnDataUpdated();

            iconWidget.SetIcon(data.Icon);
            nameTxt.SetText(new FixedLocalizedText(data.Name));
            // The localization key gets two arguments, the current member count and then the
            // maximum, for example 12 and 30.
            memberCountTxt.SetText(new LocalizedText("label_memberCount_clanCell", data.MemberStorage.MemberCount, data.MaximalMemberCount));
            scoreTxt.SetText(new LocalizedNumber(data.Score));
        }
    }
}
