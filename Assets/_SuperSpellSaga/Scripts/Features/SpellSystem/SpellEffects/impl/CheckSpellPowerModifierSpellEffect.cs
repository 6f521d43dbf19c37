/*
 * Turns a check of the cast power into a success or failure result. Execute asks whether the power
 * was modified by a given modifier type under a given mode and finishes at once with the matching
 * default result. Effects listening to its finish can then branch on the outcome.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    public class CheckSpellPowerModifierSpellEffect : ASpellEffect
    {
        private readonly ESpellPowerModifierModes mode;
        private readonly Type modifierType;

        public CheckSpellPowerModifierSpellEffect(ESpellPowerModifierModes mode, Type modifierType)
        {
            this.mode = mode;
            this.modifierType = modifierType;
        }

        public override void Execute(SpellCastVO castVo)
        {
            // Neither targets nor grids are touched; only the cast power's record of modifiers is
            // read.
            bool success = castVo.CastPower.HasBeenModifiedByEntry(mode, 0, modifierType);
            FinishExecution(success ? SpellEffectResults.DefaultSpellEffectResult.Success : SpellEffectResults.DefaultSpellEffectResult.Failure);
        }

        public override ISpellEffect Clone()
        {
            return new CheckSpellPowerModifierSpellEffect(mode, modifierType);
        }
    }
}
