/*
 * Shows a hero's health points as a localized number in a TextMeshPro label. Each SetHealth call
 * replaces the previous text.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.View
{
    public class CharacterHealthWidget : AWidget
    {
        [SerializeField]
        private TextMeshProUGUI healthTxt;

        public void SetHealth(ObscuredInt health)
        {
            // The ObscuredInt is cast to a plain int before it is wrapped, so the label receives
            // the numeric value.
            healthTxt.SetLocalizedText(new LocalizedNumber((int)health));
        }
    }
}
