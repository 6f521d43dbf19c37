/*
 * Accepts a chain only when each entry touches the entry before it, as judged by the coordinates'
 * IsAdjacent check.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules
{
    public class AdjacentEntriesSpellChainRule : ISpellChainRule
    {
        public bool IsSpellChainValid(ISpellChain chain, bool isCompleted)
        {
            // An empty chain is invalid whatever isCompleted says, while CanEntryBeAdded accepts
            // any first entry.
            if (chain.ChainLength > 0)
            {
                var lastCoords = chain.First.Coordinates;

                //-----------------check for all entries if they are adjacent to the last entry
                for (var iEntry = 1; iEntry < chain.Entries.Count; iEntry++)
                {
                    // Each entry is compared with the one just before it, not with the first
                    // entry: for entries A, B, C the checks are A–B and then B–C.
                    var currentCoords = chain.Entries[iEntry].Coordinates;

                    if (!lastCoords.IsAdjacent(currentCoords))
                    {
                        return false;
                    }

                    lastCoords = currentCoords;
                }

                return true;
            }

            return false;
        }

        public bool CanEntryBeAdded(ISpellChain chain, IGridEntry entry)
        {
            if (chain.ChainLength > 0)
            {
                // Only the current last entry is compared with the candidate, and earlier links
                // are not checked again here.
                return chain.Last.Coordinates.IsAdjacent(entry.Coordinates);
            }

            return true;
        }

        public override string ToString()
        {
            return "Adjacent entries";
        }
    }
}
