using System;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    /// <summary>
    /// Runs <see cref="ISequenceStep" />s one after another. Its owner calls Update with the frame
    /// delta while IsRunning; a step that finishes starts the next one, which gets its first
    /// update in the following frame. OnSequenceFinished is raised once, after the last step.
    /// </summary>
    public class Sequencer
    {
        private readonly List<ISequenceStep> steps;
        private int currentIndex = -1;

        public event Action OnSequenceFinished;

        public bool IsRunning { get; private set; }

        public Sequencer() : this(new List<ISequenceStep>())
        {
        }

        public Sequencer(IEnumerable<ISequenceStep> steps)
        {
            this.steps = new List<ISequenceStep>(steps);
        }

        public void AddStep(ISequenceStep step)
        {
            steps.Add(step);
        }

        /// <summary>
        /// Starts the first step; a sequencer without steps finishes at once.
        /// </summary>
        public void Start()
        {
            IsRunning = true;
            currentIndex = -1;
            StartNextStep();
        }

        public void Update(float deltaTime)
        {
            if (!IsRunning)
            {
                return;
            }

            if (steps[currentIndex].UpdateStep(deltaTime) == EStepStates.Finished)
            {
                StartNextStep();
            }
        }

        /// <summary>
        /// Skips the current step and, one after another, the steps after it: each reached step is
        /// started and then asked to skip. The first step that refuses keeps running as usual;
        /// if none refuses, the sequence finishes.
        /// </summary>
        public void SkipSteps()
        {
            while (IsRunning && steps[currentIndex].Skip())
            {
                StartNextStep();
            }
        }

        private void StartNextStep()
        {
            currentIndex++;
            if (currentIndex >= steps.Count)
            {
                IsRunning = false;
                OnSequenceFinished?.Invoke();
                return;
            }

            steps[currentIndex].StartStep();
        }
    }
}
