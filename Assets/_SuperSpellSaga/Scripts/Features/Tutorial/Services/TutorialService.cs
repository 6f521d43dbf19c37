using System.Collections.Generic;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using UnityEngine;
using UnityEngine.Events;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Components;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.MainMenu;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services
{
    /// This service allow communication between controllers and tutorial steps
    public class TutorialService : IService
    {
        /// <summary>
        /// Find a UI component given its identifier.
        /// </summary>
        /// <param name="identifier">The identifier of the element to find</param>
        /// <typeparam name="T">The component's type</typeparam>
        /// <returns>The UI Component or null if not found.</returns>
        public T FindComponent<T>(string identifier) where T : TutorialComponent
        {
            // Only the first match in FindObjectsOfType order is returned, and that order is not
            // defined, so identifiers should be unique per type. Scanning the scene makes each
            // call costly.
            foreach (var component in Object.FindObjectsOfType<T>())
            {
                if (component.Identifier == identifier)
                {
                    return component;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Returns all components of a given type with the given identifier. In case there are multiple components with this id.
        /// </summary>
        /// <param name="identifier">The identifier of the element to find</param>
        /// <typeparam name="T">The component's type</typeparam>
        /// <returns>Multiple UI Components of the same type with the same identifier</returns>
        public IEnumerable<T> FindComponents<T>(string identifier) where T : TutorialComponent
        {
            // This is lazy: the scene is scanned when the sequence is enumerated, not when the
            // method is called.
            foreach (var component in Object.FindObjectsOfType<T>())
            {
                if (component.Identifier == identifier)
                {
                    yield return component;
                }
            }
        }

        #region Guided Tutorial UI
        
        /// <summary>
        /// Get the main menu dialog
        /// </summary>
        /// <returns>The current active main menu dialog</returns>
        private MainDialog GetMainDialog()
        {
            // Returns null when no main dialog is found, so callers must check the result.
            return GlobalContext.GetService<DialogControllerService>().Controller
                .GetDialog<MainDialog>(false);
        }

        /// <summary>
        /// Checks if the hero selection UI is open
        /// </summary>
        /// <returns>True if the hero selection UI is open, false otherwise</returns>
        public bool IsHeroSelectionOpened()
        {
            var dialog = GetMainDialog();
            return dialog != null && dialog.IsTabOpened(EMainDialogTabs.HeroSelection);
        }

        /// <summary>
        /// Checks if the menu tutorial is active ?
        /// </summary>
        public bool IsMenuTutorialActive 
        {
            get
            {
                var instance = TutorialController.Instance;
                return instance != null && instance.IsRunning;
            }
        }

        /// <summary>
        /// Checks if the controller is currently in a guided UI step 
        /// </summary>
        public bool IsGuidedTutorialActive 
        {
            get
            {
                var instance = TutorialController.Instance;
                // Both checks read the step the controller is on at this moment, so they can
                // change from one frame to the next.
                return instance != null && instance.IsRunning && instance.currentTutorialStep is GuidedUiTutorialStep;
            }
        }

        /// <summary>
        /// Checks if the controller is currently in a dialogue step 
        /// </summary>
        public bool IsDialogueTutorialActive 
        {
            get
            {
                var instance = TutorialController.Instance;
                return instance != null && instance.IsRunning && instance.currentTutorialStep is DialogueTutorialStep;
            }
        }

        /// <summary>
        /// Checks if the tutorial controller is destroyed
        /// </summary>
        public bool IsTutorialFinished => Features.Tutorial.impl.TutorialController.Instance == null;


        #endregion

        

        
        #region Awaiting Transition

        /// <summary>
        /// Waits for the main dialog to open a certain tab
        /// </summary>
        public IEnumerable<ITutorialStep> WaitForMainDialogTransition()
        {
            // A fresh anchor object is created here, so interaction disabled by this sequence can
            // only be turned back on by the sequence itself.
            return WaitForMainDialogTransition(new object(), true);
        }

        /// <summary>
        /// Waits for the main dialog to open a certain tab
        /// </summary>
        /// <param name="tabs">Either one or more MainDialog tabs to use</param>
        /// <returns>The iterator for the inner tutorial steps</returns>
        public IEnumerable<ITutorialStep> WaitForMainDialogTransition(object interactionAnchor,
            bool reEnableInteraction = false,
            params EMainDialogTabs[] tabs)
        {
            // No tabs means waiting for the Map tab.
            if (tabs == null || tabs.Length == 0)
            {
                yield return new WaitForMainDialogTabTutorialStep(EMainDialogTabs.Map);
            }
            else
            {
                yield return new WaitForMainDialogTabTutorialStep(tabs);
            }

            // Interaction is disabled only after the target tab is open, and it stays off during
            // the transition.
            yield return CustomTutorialStep.Create(() => { SetMainDialogInteraction(interactionAnchor, false); });
            yield return new WaitForMainDialogTransitionTutorialStep();
            // With false, the caller must re-enable interaction later using the same anchor
            // object.
            if (reEnableInteraction)
            {
                yield return CustomTutorialStep.Create(() => { SetMainDialogInteraction(interactionAnchor, true); });
            }
        }
        
        public void SetMainDialogInteraction(object interactionAnchor, bool setInteractionEnabled = true)
        {
            // This throws if no main dialog is open, because GetMainDialog can return null.
            GetMainDialog().InteractionController.SetInteractable(interactionAnchor, setInteractionEnabled);
        }
        #endregion

        #region Asynchronous Tutorials

        /// <summary>
        /// Checks whether or not the given asynchronous tutorial has been completed
        /// </summary>
        public bool HasCompletedAsyncTutorial(ADefinition asyncTutorialDefinition)
        {
            // The definition Id is cast to int before the lookup, so stored progress must use the
            // same truncated value.
            return GlobalContext.GetModel<IGameState>().User.AsynchronousTutorialProgress
                .Contains((int)asyncTutorialDefinition.Id);
        }

        #endregion
    }
}
