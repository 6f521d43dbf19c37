/*
 * Rejects any chain that contains an entry whose attachment carries a DisableGridEntryModifier.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules
{
    public class NoDisabledScrollsSpellChainRule : ISpellChainRule
    {
        public bool IsSpellChainValid(ISpellChain chain, bool isCompleted)
        {
            foreach (var entry in chain.Entries)
            {
                // Checks every current entry again, so an entry that gets the modifier after it
                // was added still makes the chain fail.
                if (entry.Attachment.ModifierMap.HasModifier<DisableGridEntryModifier>())
                {
                    return false;
                }
            }

            return true;
        }

        public bool CanEntryBeAdded(ISpellChain chain, IGridEntry entry)
        {
            // Only the candidate is checked, not the entries already in the chain.
            return !entry.Attachment.ModifierMap.HasModifier<DisableGridEntryModifier>();
        }

        public override string ToString()
        {
            return "Ignore disabled entries";
        }
    }
}
