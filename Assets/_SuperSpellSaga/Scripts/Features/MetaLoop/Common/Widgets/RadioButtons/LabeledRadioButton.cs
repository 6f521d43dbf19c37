/*
 * Radio button that adds a localized text label, set through SetLabel, on top of
 * SimpleRadioButton.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets.RadioButtons
{
    public class LabeledRadioButton : SimpleRadioButton
    {
        [SerializeField]
        private LocalizedTextComponent labelTxt;

        public void SetLabel(ILocalizedText label)
        {
            labelTxt.SetText(label);
        }
    }
}
