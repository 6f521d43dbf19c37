/*
 * Abstract base for defeat-screen steps. It keeps the shared PvPDefeatComponentRefs for subclasses
 * and leaves start, per-frame update and skip to each subclass.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.Sequencing;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.PvP.Steps.Defeat
{
    public abstract class BaseDefeatStep : ISequenceStep
    {
        protected readonly PvPDefeatComponentRefs components;

        protected BaseDefeatStep(PvPDefeatComponentRefs components)
        {
            this.components = components;
        }

        public abstract void StartStep();

        public abstract EStepStates UpdateStep(float deltaTime);
        
        public abstract bool Skip();
    }
}
