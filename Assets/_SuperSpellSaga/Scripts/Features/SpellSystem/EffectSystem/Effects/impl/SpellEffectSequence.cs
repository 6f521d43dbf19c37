/*
 * Runs child effects one after another, starting each only when the previous one dispatches its
 * finish signal. The same cast data is passed to every child, and the last executed child's result
 * becomes the sequence's result. With AbortOnFailure set, a failed child ends the run early.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl
{
    public class SpellEffectSequence : ASpellEffect
    {
        private readonly List<ISpellEffect> sequence = null;

        private SpellCastVO castData = null;
        private int currentEffectIndex = 0;
        
        /// <summary>
        /// When false, failed children are ignored and the rest still run; both constructors leave
        /// it false.
        /// </summary>
        public bool AbortOnFailure { get; set; }

        
        public SpellEffectSequence(params ISpellEffect[] effectSequence)
        {
            this.sequence = new List<ISpellEffect>( effectSequence );
            this.AbortOnFailure = false;
        }

        public SpellEffectSequence( IEnumerable<ISpellEffect> effectSequence )
        {
            this.sequence = new List<ISpellEffect>( effectSequence );
        }



        /// <summary>
        /// Resetting the index lets the same instance run again. An empty sequence starts nothing
        /// and dispatches no finish signal.
        /// </summary>
        public override void Execute( SpellCastVO castVo )
        {
            this.castData = castVo;
            this.currentEffectIndex = 0;

            ExecuteNextEffect();
        }

        /// <summary>
        /// Every child is cloned, so the copy shares no running state with this sequence.
        /// AbortOnFailure is carried over to the copy.
        /// </summary>
        public override ISpellEffect Clone()
        {
            //Create a fresh copy of this sequence definition
            List<ISpellEffect> effectList = new List<ISpellEffect>(sequence.Count);
            foreach( var effect in sequence )
            {
                effectList.Add( effect.Clone() );
            }
            return new SpellEffectSequence( effectList ) { AbortOnFailure = this.AbortOnFailure };
        }

        private void ExecuteNextEffect()
        {
            if ( this.currentEffectIndex < this.sequence.Count )
            {
                ISpellEffect nextEffect = this.sequence[ this.currentEffectIndex];
                // Advanced before the child executes, because a child that finishes synchronously
                // re-enters OnChildEffectFinished, which reads this index to decide whether more
                // remain.
                this.currentEffectIndex++;

                nextEffect.ExecutionFinishedSignal.AddListenerOnce( this.OnChildEffectFinished );
                nextEffect.Execute( this.castData );
            }
        }

        /// <summary>
        /// With three children and AbortOnFailure on, a failing second child means the third never
        /// runs and the sequence finishes with that failure result.
        /// </summary>
        private void OnChildEffectFinished( ISpellEffectResult spellEffectResult )
        {
            bool hasMoreToExecute = ( this.currentEffectIndex < this.sequence.Count );
            bool continueExecuting = ( spellEffectResult.WasSuccessfull || !this.AbortOnFailure );

            if ( hasMoreToExecute && continueExecuting )
            {
                ExecuteNextEffect();
            }
            else
            {
                FinishExecution( spellEffectResult );
            }
        }
    }
}
