/*
 * Serializable data for one substep of a UI tutorial step: a text key, optional extra UI and a
 * start callback.
 */
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    [Serializable]
    public class UITutorialStepSubstep
    {
        [SerializeField]
        private string textKey;

        [SerializeField]
        private RectTransform additionalUI;

        /// <summary>
        /// A delegate property, which Unity does not serialize, so it has to be assigned at
        /// runtime.
        /// </summary>
        public Action OnStartAction { get; set; }

        public UITutorialStepSubstep(string textKey, RectTransform additionalUi = null)
        {
            this.textKey = textKey;
            additionalUI = additionalUi;
        }

        public string TextKey => textKey;
        public RectTransform AdditionalUi => additionalUI;
    }
}
