using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Entities.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityUtilities.Communication.Signals.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api
{
    /// <summary>
    /// Spell effect.
    /// </summary>
    public interface ISpellEffect
    {
        /// <summary>
        /// Gets the execution finished signal.
        /// </summary>
        ISignal<ISpellEffectResult> ExecutionFinishedSignal { get; }

        /// <summary>
        /// Executes the spell effect.
        /// </summary>
        /// <param name="castVo"></param>
        void Execute( SpellCastVO castVo );

        /// <summary>
        /// Clone an effect, for use in a spell chain.
        /// </summary>
        /// <returns></returns>
        ISpellEffect Clone();
    }
}
