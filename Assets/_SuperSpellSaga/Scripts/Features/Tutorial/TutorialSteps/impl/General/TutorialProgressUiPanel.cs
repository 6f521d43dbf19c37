using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using TMPro;
using UnityEngine;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General
{
    public class TutorialProgressUiPanel : MonoBehaviour
    {
        [SerializeField] private RectTransformProgressBar progressBar;
        [SerializeField] private TextMeshProUGUI progressText;
        [SerializeField] private TextMeshProUGUI titleText;
        [SerializeField] private Animator animator;

        /// <summary>
        /// Sets the title of the Guided Tutorial
        /// </summary>
        /// <param name="title">Localized string to display</param>
        public void SetTitle(ILocalizedText title)
        {
            titleText.SetLocalizedText(title);
        }

        /// <summary>
        /// Update the progress bar
        /// </summary>
        /// <param name="current">Current Tutorial current</param>
        /// <param name="total">Total number of Tutorials in the chain</param>
        public void SetProgress(int current, int total)
        {
            // There is no guard on total; zero gives an infinite or NaN fill, and current above
            // total gives more than 1.
            progressText.SetLocalizedText(new FixedLocalizedText(current + " / " + total));
            // The cast to float avoids integer division, which would show 0 for every step before
            // the last. For example, 3 / 4 gives 0.75.
            progressBar.SetProgress(current / (float)total);
        }

        /// <summary>
        /// Close the panel using the defined animation
        /// </summary>
        public void Close()
        {
            // This only clears the animator's "IsOpen" flag; the panel is not deactivated or
            // destroyed here.
            animator.SetBool("IsOpen", false);
        }
        
    }
}
