/*
 * Shows one selectable emote. Each time data is applied, the icon sprite is taken from the emote's
 * definition. A click passes the current emote to whatever ClickDelegate the owner assigned.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Widgets.CellRenderers
{
    public class EmoteCellRenderer : DynamicCellRenderer<Emote>
    {
        #region Inspector

        [SerializeField]
        private Image icon;

        [SerializeField]
        private Button clickArea;

        #endregion

        /// <summary>
        /// Assigned from outside the cell; while it is null, clicks do nothing because of the
        /// null-conditional invoke.
        /// </summary>
        public Action<Emote> ClickDelegate { get; set; }

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            this.clickArea.onClick.AddListener(this.OnClicked);
        }

        protected override void OnDataApplied()
        {
            base.OnDataApplied();
            this.icon.sprite = this.data.Definition.Icon;
        }

        private void OnClicked()
        {
            this.ClickDelegate?.Invoke(this.data);
        }
    }
}
