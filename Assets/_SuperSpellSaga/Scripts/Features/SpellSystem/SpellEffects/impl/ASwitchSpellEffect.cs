using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Runs the "more hp" or the "less hp" effect, as the subclass's health comparison decides, and
    /// finishes with that effect's result. An empty branch finishes at once with success.
    /// </summary>
    public abstract class ASwitchSpellEffect : ASpellEffect
    {
        protected readonly ISpellEffect MoreHpEffect;
        protected readonly ISpellEffect LessHpEffect;

        protected ASwitchSpellEffect(ISpellEffect moreHpEffect, ISpellEffect lessHpEffect)
        {
            MoreHpEffect = moreHpEffect;
            LessHpEffect = lessHpEffect;
        }

        protected abstract bool HasMoreHp(SpellCastVO castVo);

        public override void Execute(SpellCastVO castVo)
        {
            ISpellEffect effect = HasMoreHp(castVo) ? MoreHpEffect : LessHpEffect;
            if (effect == null)
            {
                FinishExecution(DefaultSpellEffectResult.Success);
                return;
            }

            effect.ExecutionFinishedSignal.AddListenerOnce(FinishExecution);
            effect.Execute(castVo);
        }

        protected static ISpellEffect CloneOrNull(ISpellEffect effect)
        {
            return effect != null ? effect.Clone() : null;
        }
    }
}
