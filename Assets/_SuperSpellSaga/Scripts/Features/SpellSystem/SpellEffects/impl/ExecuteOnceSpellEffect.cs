using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl {
    /// <summary> Applies success effect only once per spell cast.</summary>
    public class ExecuteOnceSpellEffect : AConditionalSpellEffect {
        /// <summary> Applies success effect only the first time it is checked for a spell cast.</summary>
        public ExecuteOnceSpellEffect(ISpellEffect successEffect, ISpellEffect failEffect = null) : base(successEffect, failEffect) {
        }

        public override ISpellEffect Clone() {
            return new ExecuteOnceSpellEffect(SuccessEffect, FailEffect);
        }
        
        protected override bool WasSuccessfull(SpellCastVO castVo) {
            // The flag lives on the cast, so all execute-once effects in one cast share it; unset
            // counts as not run.
            if (castVo.GetSpellCastParameter(ESpellCastParameters.WAS_EXECUTED, false) == false) {
                // Marked before returning, so later checks in this cast fall through to failure.
                castVo.SetSpellCastParameter(ESpellCastParameters.WAS_EXECUTED, true, true);
                return true;
            }
            return false;
        }
    }
}
