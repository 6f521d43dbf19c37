/*
 * Adapts caller-supplied delegates into an ISequenceStep. StartStep runs the prepare action, and
 * UpdateStep passes the frame delta to the update function. Skip asks the skip function or returns
 * a fixed flag. Without an update function the step reports Finished on its first update, so a
 * prepare-only step completes at once.
 */
using System;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public class DelegatedSequenceStep : ISequenceStep
    {
        private readonly Action prepareDelegate;
        private readonly Func<float, EStepStates> updateDelegate;
        private readonly Func<bool> skipDelegate;
        private readonly bool skipable;

        /// <summary>
        /// Leaves skipable false, but that flag is read only when skipDelegate is null.
        /// </summary>
        public DelegatedSequenceStep(Action prepareDelegate, Func<float, EStepStates> updateDelegate,
            Func<bool> skipDelegate)
        {
            this.prepareDelegate = prepareDelegate;
            this.skipDelegate = skipDelegate;
            this.updateDelegate = updateDelegate;
        }

        /// <summary>
        /// skipDelegate stays null with this constructor, so Skip always returns the fixed flag
        /// given here.
        /// </summary>
        public DelegatedSequenceStep(Action prepareDelegate, Func<float, EStepStates> updateDelegate,
            bool skipable)
        {
            this.prepareDelegate = prepareDelegate;
            this.skipable = skipable;
            this.updateDelegate = updateDelegate;
        }

        public void StartStep()
        {
            prepareDelegate.TryInvoke();
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            if (updateDelegate != null)
                return updateDelegate(deltaTime);
            return EStepStates.Finished;
        }

        public bool Skip()
        {
            if (skipDelegate != null)
                return skipDelegate();
            return skipable;
        }
    }
}
