/*
 * Requires every entry in a chain to have the same mana type as the first entry.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules
{
    public class ManaTypeSpellChainRule : ISpellChainRule
    {
        public bool IsSpellChainValid(ISpellChain chain, bool isCompleted)
        {
            // The first entry sets the reference mana, so the chain needs at least one entry; the
            // loop also compares the first entry with itself, which always matches.
            var mana = chain.First.Attachment.ManaType;
            foreach (var entry in chain.Entries)
            {
                if (entry.Attachment.ManaType != mana)
                {
                    return false;
                }
            }
            return true;
        }

        public bool CanEntryBeAdded(ISpellChain chain, IGridEntry entry)
        {
            // Any entry may start an empty chain, and each later entry must match the first entry,
            // not just the previous one.
            return chain.ChainLength == 0 || chain.First.Attachment.ManaType == entry.Attachment.ManaType;
        }

        public override string ToString()
        {
            return "Equal mana type";
        }
    }
}
