/*
 * Step that writes its message to the Unity console on its first update and finishes in that same
 * call. StartStep does nothing, and Skip reports the flag given at construction.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public class LogSequenceStep : ISequenceStep
    {
        private readonly string log;
        private readonly bool isSkipable;

        public LogSequenceStep(string log, bool isSkippable)
        {
            isSkipable = isSkippable;
            this.log = log;
        }

        public bool Skip()
        {
            return isSkipable;
        }

        public void StartStep()
        {
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            // The message is written only once, because the step reports Finished on this same
            // update.
            Debug.Log("Log: " + log);
            return EStepStates.Finished;
        }
    }
}
