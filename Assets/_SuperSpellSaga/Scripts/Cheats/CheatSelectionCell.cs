/*
 * A list cell that shows a CheatSelectionData label and runs its Delegate on click. The text is
 * refreshed on each OnDataApplied. The click listener is added once in InitializeWidget and reads
 * data at click time, so a reused cell always runs its latest delegate.
 */
using System;

using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;

using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Cheats {
    public class CheatSelectionCell : DynamicCellRenderer<CheatSelectionData> {
        [SerializeField]
        private LocalizedTextComponent txt;

        protected override void OnDataApplied() {
            base.OnDataApplied();
            
            txt.SetText(new FixedLocalizedText(data.Label));
        }

        [SerializeField]
        private Button button;

        protected override void InitializeWidget() {
            base.InitializeWidget();

            button.onClick.AddListener(OnClicked);
        }

        private void OnClicked() {
            data.Delegate.Invoke();
        }

    }
}
