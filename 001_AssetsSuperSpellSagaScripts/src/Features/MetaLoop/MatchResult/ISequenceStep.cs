namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public interface ISequenceStep
    {
        void StartStep();
        EStepStates UpdateStep(float deltaTime);
        bool Skip();
    }
}
