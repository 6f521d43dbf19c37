/*
 * Exposes a signal type with no payload, and a popup component that tints its serialized localized
 * label and then sets its text.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using UnityEngine.UI;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Game.UI
{
    public class CollectRewardsSignal : Signal { }

    public class TextPopUp : MonoBehaviour
    {
        [SerializeField] private LocalizedTextComponent labelTxt;

        public void SetStatusText(ILocalizedText text, Color color)
        {
            // The color goes on the label's underlying text component, while the text goes through
            // the localized wrapper.
            labelTxt.TextComponent.color = color;
            labelTxt.SetText(text);
        }
    }
}
