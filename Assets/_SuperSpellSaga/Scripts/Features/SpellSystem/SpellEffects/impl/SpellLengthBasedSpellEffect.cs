/*
 * Passes a success effect and a fail effect to AConditionalSpellEffect and supplies only the test
 * between them: whether the cast's chain is at least a fixed minimum length.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Runs the success effect when the cast's chain is at least the required length, else the
    /// fail effect (if any).
    /// </summary>
    public class SpellLengthBasedSpellEffect : AConditionalSpellEffect
    {
        private readonly ObscuredInt requiredSpellLength;

        public SpellLengthBasedSpellEffect(ObscuredInt requiredSpellLength, ISpellEffect successEffect, ISpellEffect failEffect = null)
            : base(successEffect, failEffect)
        {
            this.requiredSpellLength = requiredSpellLength;
        }

        protected override bool WasSuccessfull(SpellCastVO castVo)
        {
            // The bound is inclusive: with requiredSpellLength 3, a chain of 3 passes and a chain
            // of 2 fails.
            return castVo.SpellLength >= requiredSpellLength;
        }

        public override ISpellEffect Clone()
        {
            // Each branch is cloned on its own and a null branch stays null, so a fail effect left
            // out in the constructor stays absent in the copy.
            return new SpellLengthBasedSpellEffect(requiredSpellLength, SuccessEffect != null ? SuccessEffect.Clone() : null, FailEffect != null ? FailEffect.Clone() : null);
        }
    }
}
