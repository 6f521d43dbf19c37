using System;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Runs an effect and, once it finishes, builds a follow-up from its result: the success
    /// follow-up when it succeeded, else the failure follow-up. Finishes with the follow-up's
    /// result, or with the effect's own result when there is no follow-up to run.
    /// </summary>
    public class OnSpellEffectSuccessfullSpellEffect : ASpellEffect
    {
        private readonly ISpellEffect effect;
        private readonly Func<ISpellEffectResult, ISpellEffect> successFollowUp;
        private readonly Func<ISpellEffectResult, ISpellEffect> failureFollowUp;

        private SpellCastVO castData;

        public OnSpellEffectSuccessfullSpellEffect(ISpellEffect effect, Func<ISpellEffectResult, ISpellEffect> successFollowUp, Func<ISpellEffectResult, ISpellEffect> failureFollowUp = null)
        {
            this.effect = effect;
            this.successFollowUp = successFollowUp;
            this.failureFollowUp = failureFollowUp;
        }

        public override void Execute(SpellCastVO castVo)
        {
            castData = castVo;

            // Without an effect to run, the success follow-up runs at once.
            if (effect == null)
            {
                OnEffectFinished(DefaultSpellEffectResult.Success);
                return;
            }

            effect.ExecutionFinishedSignal.AddListenerOnce(OnEffectFinished);
            effect.Execute(castVo);
        }

        public override ISpellEffect Clone()
        {
            return new OnSpellEffectSuccessfullSpellEffect(effect != null ? effect.Clone() : null, successFollowUp, failureFollowUp);
        }

        private void OnEffectFinished(ISpellEffectResult result)
        {
            Func<ISpellEffectResult, ISpellEffect> factory = result.WasSuccessfull ? successFollowUp : failureFollowUp;
            ISpellEffect followUp = factory != null ? factory(result) : null;

            if (followUp == null)
            {
                FinishExecution(result);
                return;
            }

            followUp.ExecutionFinishedSignal.AddListenerOnce(FinishExecution);
            followUp.Execute(castData);
        }
    }
}
