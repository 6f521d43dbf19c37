using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Commands
{
    public class HandleSpellBuildGridChangeCommand : ICommand
    {
        private readonly MatchPlayerInputModel model;

        public HandleSpellBuildGridChangeCommand(MatchPlayerInputModel model)
        {
            this.model = model;
        }

        public void Execute()
        {
            foreach (var pair in model.InputStates)
            {
                var inputState = pair.Value;
                if (inputState.IsBuildingSpell)
                {
                    var spellChain = inputState.CurrentSpellChain;
                    // Only chains that the changed grid makes invalid are reset. Valid chains in
                    // progress are kept as they are.
                    if (!model.SpellChainRuleSet.IsSpellChainValid(spellChain, false))
                    {
                        // The spell build grid has already changed, but we do not know our last valid spell chain
                        // position so we cannot reset the icons of the entries back to the attachments. Therefor the
                        // attached spell chain icons will get reset and we will use backup values
                        foreach (var entry in spellChain.Entries)
                        {
                            // The last valid position of the chain is unknown, so every entry's
                            // attachment is told it left the chain rather than being restored.
                            entry.Attachment.InteractionEventDispatcher.OnRemovedFromSpellChain();
                        }
                        // The fresh chain keeps the same player key, so that player can start
                        // building again at once. The signal is sent after the reset, so listeners
                        // see the empty chain.
                        inputState.CurrentSpellChain = new SpellChain(pair.Key);
                        GlobalContext.GetSignal<SpellChainInterruptedSignal>().Dispatch(pair.Key);
                    }
                }
            }
        }
    }
}
