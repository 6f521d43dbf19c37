/*
 * Shared step that never finishes by itself. UpdateStep always returns Running and Skip always
 * returns true, so only a skip ends it. It holds no state, so the single Instance can be reused.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public class WaitForSkipStep : ISequenceStep
    {
        public static readonly WaitForSkipStep Instance = new WaitForSkipStep();

        private WaitForSkipStep()
        {
        }

        public void StartStep()
        {
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            return EStepStates.Running;
        }

        public bool Skip()
        {
            return true;
        }
    }
}
