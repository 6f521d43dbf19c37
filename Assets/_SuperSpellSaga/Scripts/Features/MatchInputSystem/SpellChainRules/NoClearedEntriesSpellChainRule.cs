/*
 * Rejects any chain holding an entry that is no longer on the grid, judged by each entry's
 * IsOnGrid flag.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.SpellChainRules
{
    public class NoClearedEntriesSpellChainRule : ISpellChainRule
    {
        public bool IsSpellChainValid(ISpellChain chain, bool isCompleted)
        {
            // Checks all current entries again, so an entry taken off the grid after it was added
            // makes the whole chain fail.
            foreach (var entry in chain.Entries)
            {
                if (!entry.IsOnGrid)
                {
                    return false;
                }
            }

            return true;
        }

        public bool CanEntryBeAdded(ISpellChain chain, IGridEntry entry)
        {
            // Only the candidate is tested.
            return entry.IsOnGrid;
        }

        public override string ToString()
        {
            return "Only active entries";
        }
    }
}
