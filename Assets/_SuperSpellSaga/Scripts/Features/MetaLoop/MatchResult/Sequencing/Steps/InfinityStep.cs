namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.Sequencing.Steps
{
    /// <summary>
    /// Step that stays Running on every update and never finishes by itself. Only the shared
    /// Instance exists, since the constructor is private. Skip returns true.
    /// </summary>
    public class InfinityStep : ISequenceStep
    {
        public static readonly InfinityStep Instance = new InfinityStep();
        
        private InfinityStep()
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
