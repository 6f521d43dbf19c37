/*
 * Turns a finished spell chain into a spell and clears its grid entries, using only signals taken
 * from GlobalContext. Execute sends the spell creation signal first, then one destroy signal for
 * each chain entry, then a single grid update, so listeners get them in that order.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem
{
    public class BuildSpellFromSpellChainCommand : ICommand<ISpellChain>
    {
        public void Execute(ISpellChain spellChain)
        {
            GlobalContext.GetSignal<CreateSpellSignal>()
                .Dispatch(spellChain);
            
            // One event object is shared by every destroyed entry, and its mana type comes from
            // the first entry, so the chain must hold at least one entry here.
            var destroyEventVO = new GridEntryDestroyEventVO(EDestructionSources.Cast, spellChain.Owner, spellChain.First.Attachment.ManaType);
            
            foreach (var entry in spellChain.Entries)
            {
                GlobalContext.GetSignal<DestroyGridEntrySignal>()
                    .Dispatch(entry, destroyEventVO);
            }

            // Sent once after all the destructions, not once per entry.
            GlobalContext.GetSignal<UpdateGridsSignal>().Dispatch();
        }
    }
}
