/*
 * Drives the tutorial info panel. It fills an optional headline and body from localization keys
 * and plays the show animation. It also hosts context prefabs and forwards user clicks to OnClick
 * listeners. Clickable regions are handed to a masked click panel, which can be unlocked.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Tools;
using UnityEngine.Events;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General
{
    public class TutorialUIPanelScript : MonoBehaviour
    {
        /// <summary>
        /// Hashed string value for Animator's show trigger
        /// </summary>
        private static readonly int showTrigger = Animator.StringToHash("Show");

        [SerializeField] private Animator animator;
        [SerializeField] private LocalizedTextComponent headlineText;
        [SerializeField] private LocalizedTextComponent textText;
        [SerializeField] private RectTransform contextInfoPanel;
        /// <summary>
        /// Receives the clickable areas and the Unlock call.
        /// </summary>
        [SerializeField] private TutorialMaskedClickPanel clickableAreaMask;
        [SerializeField] private RectTransform titlePanel;
        [SerializeField] private RectTransform infoPanel;
        [SerializeField] private RectTransform imagePanel;
        public RectTransform ImagePanel  => imagePanel;

        public void Unlock()
        {
            clickableAreaMask.Unlock();
        }

        /// <summary>
        /// Old areas are cleared first, so passing null leaves no clickable areas.
        /// </summary>
        public void SetClickableAreas(List<RectTransform> clickableAreas)
        {
            clickableAreaMask.ClearArea();
            if (clickableAreas == null) return;
        
            foreach (var area in clickableAreas)
            {
                clickableAreaMask.AddArea(area);
            }
        }
        
        /// <summary>
        /// The instance is parented under the context info panel and returned to the caller.
        /// </summary>
        public TutorialUiContextPanelScript SetContextPanel(TutorialUiContextPanelScript uiPrefab)
        {
            return Instantiate(uiPrefab, contextInfoPanel);
        }
        
        /// <summary>
        /// A null argument hides its panel and leaves its text unchanged; the Show trigger fires in
        /// every case.
        /// </summary>
        public void ShowText(string headline, string text)
        {
            titlePanel.gameObject.SetActive(headline != null);
            if (headline != null)
            {
                headlineText.SetText(new LocalizedText(headline));    
            }
            
            infoPanel.gameObject.SetActive(text != null);
            if (text != null)
            {
                textText.SetText(new LocalizedText(text));    
            }
            
            animator.SetTrigger(showTrigger);
        }

        /// <summary>
        /// Invoked by UserActionClick; listeners subscribe here.
        /// </summary>
        public UnityEvent OnClick = new UnityEvent();
        public void UserActionClick()
        {
            OnClick.Invoke();
        }
    }
}
