/*
 * Finishes with success after a given number of match ticks, scheduled through MatchTickService.
 * The cast data is kept so that subclasses overriding OnDelayedExecute can use it when the delay
 * elapses.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl
{
    public class DelaySpellEffect : ASpellEffect
    {
        protected readonly int delayInTicks = 0;

        protected SpellCastVO castData { get; private set; }
        
        public DelaySpellEffect( int delayInTicks )
        {
            this.delayInTicks = delayInTicks;
        }
        
        public override void Execute( SpellCastVO castVo )
        {
            this.castData = castVo;
            
            GlobalContext.GetService<MatchTickService>().DelayCall( this.delayInTicks, OnDelayedExecute );
        }

        /// <summary>
        /// The copy has the same delay but no cast data; that is set again on Execute.
        /// </summary>
        public override ISpellEffect Clone()
        {
            return new DelaySpellEffect(delayInTicks);
        }

        protected virtual void OnDelayedExecute()
        {
            FinishExecution( DefaultSpellEffectResult.Success );
        }
    }
}
