/*
 * Appends a cast to its caster's queue in the match cast model, then dispatches the queue-updated
 * signal for that caster. The order matters: listeners that read the queue when the signal arrives
 * already see the new cast.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Commands {
    /// <summary>
    /// Puts a new cast at the end of its caster's cast queue.
    /// </summary>
    public class AddSpellToCastQueueCommand:ICommand<SpellCastVO> {
        private readonly MatchCastModel castModel;

        public AddSpellToCastQueueCommand( MatchCastModel castModel ) {
            this.castModel = castModel;
        }

        public void Execute( SpellCastVO castVo ) {
            castModel.GetSpellQueue(castVo.Caster).Enqueue(castVo);
            GlobalContext.GetSignal<PlayerCastQueueUpdatedSignal>().Dispatch(castVo.Caster);
        }
    }
}
