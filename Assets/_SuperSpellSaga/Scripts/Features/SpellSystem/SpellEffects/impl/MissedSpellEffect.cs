/*
 * Announces a miss for each target through SpellMissedSignal, passing the target and the cast's
 * spell to its listeners. It always finishes synchronously with Success, even when the cast has no
 * targets.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Reports a miss on every target of the cast, so the views can show it; nothing else changes.
    /// </summary>
    public class MissedSpellEffect : ASpellEffect
    {
        public override void Execute(SpellCastVO castVo)
        {
            // The signal is looked up once and reused for every dispatch in the loop.
            SpellMissedSignal missedSignal = GlobalContext.GetSignal<SpellMissedSignal>();
            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                missedSignal.Dispatch(target, castVo.Spell);
            }

            FinishExecution(DefaultSpellEffectResult.Success);
        }

        public override ISpellEffect Clone()
        {
            // The effect has no configuration, so a clone is simply a new instance.
            return new MissedSpellEffect();
        }
    }
}
