/*
 * A dialog that overrides the back-button handler with an empty body, so back presses run no code
 * here.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using TMPro;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts
{
    public class ActivityIndicatorDialog : ADialog
    {
        protected override void OnBackButtonPressed()
        {
        }
    }
}
