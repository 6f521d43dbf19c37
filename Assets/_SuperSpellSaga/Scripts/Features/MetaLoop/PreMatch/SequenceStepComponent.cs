/*
 * MonoBehaviour base for sequence steps placed in a scene. By default a step finishes on its first
 * update and reports itself as skippable.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PreMatch
{
    public abstract class SequenceStepComponent : MonoBehaviour, ISequenceStep
    {
        public virtual void StartStep()
        {
        }

        public virtual bool Skip()
        {
            return true;
        }

        public virtual EStepStates Start()
        {
            return EStepStates.Finished;
        }

        public virtual EStepStates UpdateStep(float deltaTime)
        {
            return EStepStates.Finished;
        }
    }
}
