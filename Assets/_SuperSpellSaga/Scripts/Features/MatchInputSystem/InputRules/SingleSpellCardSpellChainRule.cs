/*
 * Allows a Spell attachment only in the first slot of a chain, and every later entry must have
 * some other attachment type.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules
{
    public class SingleSpellCardSpellChainRule : ISpellChainRule
    {
        public bool IsSpellChainValid(ISpellChain chain, bool isCompleted)
        {
            // Starts at index 1, so a Spell in the first slot is allowed, and an empty or
            // one-entry chain always passes.
            for (int i = 1; i < chain.Entries.Count; i++)
            {
                if (chain.Entries[i].Attachment.Type == EAttachmentTypes.Spell)
                {
                    return false;
                }
            }

            return true;
        }

        public bool CanEntryBeAdded(ISpellChain chain, IGridEntry entry)
        {
            // The first entry of an empty chain may be anything, a Spell included.
            return chain.ChainLength == 0 || entry.Attachment.Type != EAttachmentTypes.Spell;
        }
    }
}
