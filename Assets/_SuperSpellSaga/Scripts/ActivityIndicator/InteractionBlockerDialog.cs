using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.ActivityIndicator
{
    public class InteractionBlockerDialog : ADialog
    {
        /// <summary>
        /// Left empty on purpose so the back button cannot close this dialog.
        /// </summary>
        protected override void OnBackButtonPressed()
        {
            // This dialog needs to block the back button press so that nothing goes bump-bump.
        }
    }
}
