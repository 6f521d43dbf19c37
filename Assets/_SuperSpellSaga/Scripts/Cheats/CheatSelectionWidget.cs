/*
 * A dynamic list of CheatSelectionCell rows fed by CheatSelectionData, with a header. SetTitle
 * wraps the raw string as fixed, non-translated text. Hide forwards to WidgetExtensions.Hide with
 * true.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;

using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Cheats {
    public class CheatSelectionWidget : DynamicListWidget<CheatSelectionData, CheatSelectionCell> {
        [SerializeField]
        private LocalizedTextComponent headerTxt;

        public void SetTitle(string title) {
            headerTxt.SetText(new FixedLocalizedText(title));
        }

        public void Hide() {
            WidgetExtensions.Hide(this, true);
        }
	}
}
