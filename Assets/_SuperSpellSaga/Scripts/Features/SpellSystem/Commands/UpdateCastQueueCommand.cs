using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Commands {
    /// <summary>
    /// Runs on every match tick: counts the casting time of each player's cast, fires a cast whose
    /// time is over, and starts the next waiting cast whose cast turn has come.
    /// </summary>
    public class UpdateCastQueueCommand:ICommand {
        private readonly MatchCastModel castModel;

        public UpdateCastQueueCommand( MatchCastModel castModel ) {
            this.castModel = castModel;
        }

        public void Execute() {
            int currentTurn = GlobalContext.GetModel<IMatchStateModel>().CurrentTurn;

            // A pooled copy, as listeners of the signals below may add queues to the model.
            List<PlayerCastQueue> queues = ListPool<PlayerCastQueue>.Get();
            queues.AddRange(castModel.GetCastQueues());

            foreach( PlayerCastQueue queue in queues ) {
                Finish(queue, queue.AdvanceCast());

                SpellCastVO started = queue.StartNextCast(currentTurn);
                if( started!=null ) {
                    GlobalContext.GetSignal<SpellCastStartedSignal>().Dispatch(started);
                    GlobalContext.GetSignal<PlayerCastQueueUpdatedSignal>().Dispatch(queue.Player);
                    // A cast of no ticks is fired in the tick it starts.
                    Finish(queue, queue.FinishIfDone());
                }
            }

            ListPool<PlayerCastQueue>.Pool(queues);
        }

        private static void Finish( PlayerCastQueue queue, SpellCastVO finished ) {
            if( finished==null ) {
                return;
            }

            GlobalContext.GetSignal<SpellCastFinishedSignal>().Dispatch(finished);
            GlobalContext.GetSignal<ActivateSpellSignal>().Dispatch(finished);
            GlobalContext.GetSignal<PlayerCastQueueUpdatedSignal>().Dispatch(queue.Player);
        }
    }
}
