/*
 * A composite rule that passes when at least one inner rule passes, both for whole-chain
 * validation and for adding a single entry.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules
{
    public class LogicalOrSpellChainRule : ISpellChainRule
    {
        private readonly ISpellChainRule[] rules;

        /// <summary>
        /// Keeps the caller's array reference, so later edits to that array change this rule.
        /// </summary>
        public LogicalOrSpellChainRule(ISpellChainRule[] rules)
        {
            this.rules = rules;
        }

        public bool IsSpellChainValid(ISpellChain chain, bool isCompleted)
        {
            // The first rule that passes ends the loop and the rest are skipped; an empty array
            // gives false, the opposite of the AND composite.
            foreach (var rule in rules)
            {
                if (rule.IsSpellChainValid(chain, isCompleted))
                {
                    return true;
                }
            }

            return false;
        }

        public bool CanEntryBeAdded(ISpellChain chain, IGridEntry entry)
        {
            foreach (var rule in rules)
            {
                if (rule.CanEntryBeAdded(chain, entry))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
