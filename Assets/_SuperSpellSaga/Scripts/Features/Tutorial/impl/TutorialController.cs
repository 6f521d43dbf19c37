/*
 * Runs tutorial steps one after another as a Unity coroutine. Steps are queued by RegisterStep or
 * RegisterSteps, and StartTutorial launches ExecuteTutorial. ExecuteTutorial dequeues each step,
 * runs its Execute coroutine to the end with this controller, and dispatches the step-finished
 * signal. Once the queue is empty it dispatches the tutorial-finished signal. The input blocker is
 * active while the controller is between steps and inactive while a step runs and after the end.
 */
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityUtilities.Communication.Signals.api;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl
{
    /// <summary>
    /// Controls the tutorial flow.
    /// </summary>
    public class TutorialController : MonoBehaviour, ITutorialController
    {
        /// <summary>
        /// Assigned in Awake, so it refers to the most recent controller to wake.
        /// </summary>
        public static TutorialController Instance { get; private set; }

        [SerializeField]
        private Canvas canvas;

        /// <summary>
        /// Parent for objects passed to AttachToCanvas; when unset, those objects are left where
        /// they are.
        /// </summary>
        [SerializeField]
        private Transform instanceContainer;

        [SerializeField]
        private GameObject inputBlocker;

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(TutorialController));

        /// <summary>
        /// Non-null exactly while the tutorial runs; IsRunning is derived from it and
        /// FinishTutorial clears it.
        /// </summary>
        private Coroutine tutorialCoroutine;
        /// <summary>
        /// Created in Awake. ExecuteTutorial rechecks Count on every pass, so steps enqueued while
        /// it runs are still picked up.
        /// </summary>
        private Queue<ITutorialStep> openTutorialSteps;

        private readonly Signal tutorialFinishedSignal = new Signal();
        private readonly Signal tutorialStepFinishedSignal = new Signal();

        public ISignal TutorialFinishedSignal
        {
            get { return tutorialFinishedSignal; }
        }

        public ISignal TutorialStepFinishedSignal
        {
            get { return tutorialStepFinishedSignal; }
        }

        /// <summary>
        /// Set true by the first StartTutorial and not reset anywhere in this class.
        /// </summary>
        public ObscuredBool IsStarted { get; private set; }

        public ObscuredBool IsRunning => (ObscuredBool)(tutorialCoroutine != null);

        /// <summary>
        /// Excludes the step that is running, since that step is dequeued before it executes.
        /// </summary>
        public ObscuredInt RemainingTutorialSteps => (ObscuredInt)openTutorialSteps.Count;

        /// <summary>
        /// Holds the last dequeued step, which can be null, and keeps it after the tutorial ends.
        /// </summary>
        public ITutorialStep currentTutorialStep { get; private set; }

        private void Awake()
        {
            Instance = this;
            IsStarted = (ObscuredBool) false;
            openTutorialSteps = new Queue<ITutorialStep>();
            // The blocker stays hidden until a tutorial starts.
            inputBlocker.SetActive(false);
        }

        /// <summary>
        /// Null steps are accepted; the run loop skips them but still dispatches the step-finished
        /// signal for each.
        /// </summary>
        public void RegisterStep(ITutorialStep tutorialStep)
        {
            openTutorialSteps.Enqueue(tutorialStep);
        }

        /// <summary>
        /// Registering while running clears the queue and reports the running tutorial as finished,
        /// then queues the new steps. The old coroutine is stopped here and the new steps are
        /// not started.
        /// </summary>
        public void RegisterSteps(IEnumerable<ITutorialStep> tutorialSteps)
        {
            if (IsRunning)
            {
                openTutorialSteps.Clear();
                StopCoroutine(tutorialCoroutine);
                FinishTutorial();
            }

            foreach (var tutorialStep in tutorialSteps)
            {
                RegisterStep(tutorialStep);
            }
        }

        public void StartTutorial()
        {
            // Calling this while a tutorial runs has no effect.
            if (!IsRunning)
            {
                IsStarted = (ObscuredBool) true;
                // The canvas is pointed at the current main camera on each start.
                canvas.worldCamera = GlobalContext.GetService<CameraService>().GetMainCamera();
                inputBlocker.SetActive(true);
                PrepareTutorialStart();
                tutorialCoroutine = StartCoroutine(ExecuteTutorial());
            }
        }

        protected virtual void PrepareTutorialStart()
        {
        }

        protected virtual void FinishTutorialStep()
        {
            tutorialStepFinishedSignal.Dispatch();
        }

        protected virtual void FinishTutorial()
        {
            // Cleared before the signal fires, so listeners already see IsRunning as false.
            tutorialCoroutine = null;
            tutorialFinishedSignal.Dispatch();
        }

        private IEnumerator ExecuteTutorial()
        {
            LOGGER.LogInfo("[Tutorial Controller] Tutorial with {0} steps started", openTutorialSteps.Count);

            while (openTutorialSteps.Count > 0)
            {
                currentTutorialStep = openTutorialSteps.Dequeue();
                if (currentTutorialStep != null)
                {
                    // The blocker is lifted while a step runs, so the step's own UI can take
                    // input, and restored once the step ends.
                    inputBlocker.SetActive(false);
                    LOGGER.LogInfo("[Tutorial controller] Starting next tutorial step '{0}'", currentTutorialStep.GetType().Name);
                    // Yielding the nested coroutine suspends this loop until the step's Execute
                    // has finished.
                    yield return StartCoroutine(currentTutorialStep.Execute(this));
                    inputBlocker.SetActive(true);
                }
                // Runs for null entries too, so every dequeued entry produces one step-finished
                // signal.
                FinishTutorialStep();
            }

            FinishTutorial();
            inputBlocker.SetActive(false);
            LOGGER.LogInfo("[Tutorial Controller] Tutorial finished");
        }

        /// <summary>
        /// Passing false to SetParent keeps the object's local position, rotation and scale
        /// relative to the new parent.
        /// </summary>
        public void AttachToCanvas(GameObject gameObject)
        {
            if (instanceContainer != null)
            {
                gameObject.transform.SetParent(instanceContainer, false);
            }
        }
    }
}
