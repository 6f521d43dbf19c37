/*
 * Contract for a step in a match-result sequence: it is started, advanced by elapsed time while
 * reporting an EStepStates value, and can be asked to skip.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Quests;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public interface ISequenceStep
    {
        void StartStep();
        EStepStates UpdateStep(float deltaTime);
        bool Skip();
    }
}
