using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General
{
    /// <summary>
    /// Shows how far the player is in the guided tutorial (a title and "current / total") for a
    /// while, then closes the panel. Configure sets the title and the current step before it runs.
    /// </summary>
    public class ShowTutorialProgressTutorialStep : MonoBehaviour, ITutorialStep
    {
        [SerializeField]
        private TutorialProgressUiPanel panel;

        [SerializeField]
        private int totalSteps = 5;

        [SerializeField]
        private float showDuration = 2f;

        private string titleKey;
        private int currentStep;

        public void Configure(string titleKey, int currentStep)
        {
            this.titleKey = titleKey;
            this.currentStep = currentStep;
        }

        public IEnumerator Execute(ITutorialController controller)
        {
            controller.AttachToCanvas(gameObject);
            panel.SetTitle(new LocalizedText(titleKey));
            panel.SetProgress(currentStep, totalSteps);
            yield return new WaitForSeconds(showDuration);
            panel.Close();
        }
    }
}
