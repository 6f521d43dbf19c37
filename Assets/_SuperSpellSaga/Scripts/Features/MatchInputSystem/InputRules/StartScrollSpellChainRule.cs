/*
 * Requires a chain to begin with a Spell attachment.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules
{
    public class StartScrollSpellChainRule : ISpellChainRule
    {
        public bool IsSpellChainValid(ISpellChain chain, bool isCompleted)
        {
            // An empty chain fails even while it is still being built.
            return chain.ChainLength > 0 && chain.First.Attachment.Type == EAttachmentTypes.Spell;
        }

        public bool CanEntryBeAdded(ISpellChain chain, IGridEntry entry)
        {
            // Only the first entry must be a Spell, and once the chain has one entry any
            // attachment type may follow.
            return entry.Attachment.Type == EAttachmentTypes.Spell || chain.ChainLength >= 1;
        }

        public override string ToString()
        {
            return "Start with Spell";
        }
    }
}
