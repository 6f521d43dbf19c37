/*
 * Runs a list of loading steps one after another as coroutines on this MonoBehaviour and reports
 * progress as a fraction from 0 to 1. Steps are set with SetLoadingSteps or AddLoadingStep before
 * Load is called, and both are refused with a warning while IsLoading is true, so the list cannot
 * change during a run. Load starts ExecuteLoading, which waits for each step's own Execute
 * coroutine, raises progress by an equal share and then waits one frame. FinishLoading clears
 * IsLoading, raises a final progress of 1 and then raises OnLoadingFinished.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading.LoadingSteps;
using UnityEngine;
using UnityUtilities.Extensions;

using Logger = Galbezo.Scripts.Logger.LogManager;
using System.Collections.Generic;
using System.Collections;
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading
{
    public class Loader : MonoBehaviour
    {
        private readonly List<ILoadingStep> loadingSteps = new List<ILoadingStep>();
        public bool IsLoading { get; private set; }
        public float LoadingProgress { get; private set; }
        public int CurrentLoadingStep => this.loadingStepIndex;
        public int StepCount => loadingSteps.Count;

        private int loadingStepIndex;

        public event Action<float> OnLoadingProgressUpdated;
        public event Action OnLoadingFinished;

        public void SetLoadingSteps(IEnumerable<ILoadingStep> steps)
        {
            if (IsLoading)
            {
                LOGGER.LogWarning("Setting loading steps denied! Load process is running!");
                return;
            }

            // This replaces the list rather than appending to it, because the old steps are
            // dropped before the new sequence is copied in.
            this.loadingSteps.Clear();
            this.loadingSteps.AddRange(steps);
        }

        public void AddLoadingStep(ILoadingStep step)
        {
            if (IsLoading)
            {
                LOGGER.LogWarning("Adding loading steps denied! Load process is running!");
                return;
            }

            this.loadingSteps.Add(step);
        }

        public void Load()
        {
            if (!IsLoading)
            {
                if (this.loadingSteps.Count > 0)
                {
                    // The flag is set before the coroutine starts, so a second Load call in the
                    // same frame takes the warning branch.
                    this.IsLoading = true;
                    StartCoroutine(ExecuteLoading());
                }
                else
                {
                    FinishLoading();
                }
            }
            else
            {
                LOGGER.LogWarning("Already loading!");
            }
        }

        private IEnumerator ExecuteLoading()
        {
            this.UpdateLoadingProgress(0);
            // Each step counts the same however long it takes; with 4 steps the share is 0.25.
            var percentagePerStep = 1f / this.loadingSteps.Count;

            for (int index = 0; index < loadingSteps.Count; index++)
            {
                this.loadingStepIndex = index;
                var step = this.loadingSteps[index];
                // The step runs as a nested coroutine, so the loop resumes only after that step
                // has finished.
                yield return StartCoroutine(step.Execute());

                // With 4 steps this reports 0.25, 0.5, 0.75 and 1 after the respective steps.
                this.UpdateLoadingProgress((loadingStepIndex + 1) * percentagePerStep);
                yield return null;
            }

            FinishLoading();
        }

        private void FinishLoading()
        {
            if (this.IsLoading)
            {
                // IsLoading is cleared before the events fire, so a listener may change the steps
                // or call Load again from OnLoadingFinished.
                this.IsLoading = false;

                // This is raised directly rather than through UpdateLoadingProgress, so listeners
                // get 1 here even though the last step has already reported it.
                this.OnLoadingProgressUpdated.TryInvoke(1);
                this.OnLoadingFinished.TryInvoke();
            }
        }

        private void UpdateLoadingProgress(float progress)
        {
            progress = Mathf.Clamp01(progress);
            // Only changes are reported, so a repeated value after clamping raises no event; for
            // example, the initial 0 on a fresh loader whose progress is already 0 is not
            // reported.
            if (progress != this.LoadingProgress)
            {
                this.LoadingProgress = progress;
                this.OnLoadingProgressUpdated.TryInvoke(this.LoadingProgress);
            }
        }
        private static readonly Galbezo.Scripts.Logger.IGalbezoLogger LOGGER = Logger.GetLogger(
                   typeof(Loader)
               );
    }
}
