/*
 * Base for spell effects that report completion through a signal. Subclasses start work in Execute
 * and call FinishExecution when done, either inside Execute or later from a callback. The default
 * Execute finishes at once with success.
 */
using UnityUtilities.Communication.Signals.api;
using UnityUtilities.Communication.Signals.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl
{
    public abstract class ASpellEffect : ISpellEffect
    {
        private readonly Signal<ISpellEffectResult> executionFinishedSignal = null;

        public ISignal<ISpellEffectResult> ExecutionFinishedSignal
        {
            get { return this.executionFinishedSignal;  }
        }

        public ISpellEffectResult Result { get; private set; }


        protected ASpellEffect()
        {
            this.executionFinishedSignal = new Signal<ISpellEffectResult>();
        }



        public virtual void Execute( SpellCastVO castVo )
        {
            FinishExecution( DefaultSpellEffectResult.Success );
        }

        public abstract ISpellEffect Clone();




        /// <summary>
        /// Result is stored before dispatching, so a listener that reads Result from the effect
        /// sees the value it was passed.
        /// </summary>
        protected void FinishExecution( ISpellEffectResult result )
        {
            this.Result = result;
            this.executionFinishedSignal.Dispatch( this.Result );
        }
    }
}
