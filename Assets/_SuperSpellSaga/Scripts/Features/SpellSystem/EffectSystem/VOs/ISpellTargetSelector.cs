using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
    /// <summary>
    /// Provides a contract for a spell target selector.
    /// </summary>
    public interface ISpellTargetSelector
    {
        /// <summary>
        /// Selects the targets for the given effect.
        /// </summary>
        /// <param name="castData">effect class</param>
        /// <param name="targetList">collector list</param>
        void SelectTargets( SpellCastVO castData, List<SuperSpellPlayer> targetList );
    }
}
