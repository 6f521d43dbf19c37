/*
 * Base for effects that choose between a success effect and an optional fail effect at execution
 * time. Subclasses supply the condition through WasSuccessfull; the chosen child is executed, and
 * its finished signal drives this effect's own completion.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    public abstract class AConditionalSpellEffect : ASpellEffect
    {
        protected readonly ISpellEffect SuccessEffect;
        protected readonly ISpellEffect FailEffect;

        protected abstract bool WasSuccessfull(SpellCastVO castVo);

        /// <summary>
        /// SuccessEffect must be non-null whenever the condition can hold, since Execute uses it
        /// without a check.
        /// </summary>
        protected AConditionalSpellEffect(ISpellEffect successEffect, ISpellEffect failEffect = null)
        {
            SuccessEffect = successEffect;
            FailEffect = failEffect;
        }

        public override void Execute(SpellCastVO castVo)
        {
            if (WasSuccessfull(castVo))
            {
                SuccessEffect.ExecutionFinishedSignal.AddListenerOnce(OnFollowupSpellEffectFinished);
                SuccessEffect.Execute(castVo);
            }
            else if (FailEffect != null)
            {
                FailEffect.ExecutionFinishedSignal.AddListenerOnce(OnFollowupSpellEffectFinished);
                FailEffect.Execute(castVo);
            }
            else
            {
                // When the condition fails and there is no fail effect, completion is left to the
                // base ASpellEffect.Execute.
                base.Execute(castVo);
            }
        }

        private void OnFollowupSpellEffectFinished(ISpellEffectResult result)
        {
            // The child's result is discarded; this effect always reports success, even when the
            // child failed.
            FinishExecution(DefaultSpellEffectResult.Success);
        }
    }
}
