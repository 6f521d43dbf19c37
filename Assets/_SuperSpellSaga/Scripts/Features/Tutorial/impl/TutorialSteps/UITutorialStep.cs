/*
 * Drives an animated tutorial panel that pages through substeps, each giving a localized text key,
 * an optional extra UI prefab and a start action. Execute shows substep 0 and makes the panel
 * visible. When there is more than one substep, it waits while the player clicks through them. It
 * then runs an optional pre-close step and hides the panel. UserActionClick advances the index and
 * fires the animator's next-step trigger, and UpdateUI redraws the panel for the current index
 * when the animator leaves its HideStep state.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityUtilities.Animation;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class UITutorialStep : MonoBehaviour, ITutorialStep
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(UITutorialStep));

        [SerializeField]
        private Animator animator;
        
        [SerializeField]
        private LocalizedTextComponent descriptionTxt;

        [SerializeField]
        private Transform subStepUIContainer;

        [SerializeField]
        private GameObject clickableArea;

        private bool running;
        /// <summary>
        /// Index into subSteps shared by UserActionClick and UpdateUI; UpdateUI does nothing for
        /// values outside the array.
        /// </summary>
        private int currentSubStep;
        private UITutorialStepSubstep[] subSteps;
        private ITutorialStep preCloseStep;
        
        private void Awake()
        {
            animator.AddEventListener(EAnimatorStateEventTypes.StateLeft, "HideStep", UpdateUI);
        }

        public void SetPreCloseStep(ITutorialStep step)
        {
            preCloseStep = step;
        }
        
        public void SetSubSteps(params UITutorialStepSubstep[] subSteps)
        {
            this.subSteps = subSteps;
        }
        
        public IEnumerator Execute(ITutorialController controller)
        {
            if (subSteps == null)
            {
                LOGGER.LogWarning("No substeps applied!");
            }
            
            running = true;
            currentSubStep = 0;
            UpdateUI();
            animator.SetBool("IsVisible", true);

            // A single substep needs no clicks, so Execute moves straight on to the pre-close
            // step.
            if (subSteps.Length > 1)
            {
                while (running)
                {
                    yield return null;
                }                
            }

            if (preCloseStep != null)
            {
                yield return StartCoroutine(preCloseStep.Execute(controller));
            }
            
            animator.SetBool("IsVisible", false);
        }

        public void UserActionClick()
        {
            currentSubStep++;
            if (currentSubStep >= subSteps.Length)
            {
                running = false;
                return;
            }
            
            animator.SetTrigger("ShowNextStep");

            // Reaching the last substep ends the wait in Execute: with 3 substeps, the second
            // click moves to index 2 and clears running, so Execute proceeds to the pre-close step
            // without needing a third click.
            if (currentSubStep == subSteps.Length -1)
            {
                running = false;
            }
        }
        
        private void UpdateUI()
        {
            if (currentSubStep >= 0 && currentSubStep < subSteps.Length)
            {
                UITutorialStepSubstep subStep = subSteps[currentSubStep];                
                descriptionTxt.SetText(new LocalizedText(subStep.TextKey));

                subStepUIContainer.DestroyChildren();
                if (subStep.AdditionalUi != null)
                {
                    Instantiate(subStep.AdditionalUi, subStepUIContainer, false);
                }

                // The click area is only active before the last substep (indices 0 and 1 of 3), so
                // the player cannot click past the final page.
                clickableArea.SetActive(currentSubStep < subSteps.Length - 1);
                subStep.OnStartAction.TryInvoke();
            }
        }
    }
}
