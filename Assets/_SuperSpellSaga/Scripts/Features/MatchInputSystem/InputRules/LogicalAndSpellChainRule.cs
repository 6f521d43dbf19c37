/*
 * A composite rule that passes only when every inner rule passes, both for whole-chain validation
 * and for adding a single entry.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules
{
    public class LogicalAndSpellChainRule : ISpellChainRule
    {
        private readonly ISpellChainRule[] rules;

        /// <summary>
        /// Keeps the caller's array reference, so later edits to that array change this rule.
        /// </summary>
        public LogicalAndSpellChainRule(ISpellChainRule[] rules)
        {
            this.rules = rules;
        }

        public bool IsSpellChainValid(ISpellChain chain, bool isCompleted)
        {
            // Rules are asked in array order and the first failure ends the loop, so later rules
            // are not called; an empty array gives true.
            foreach (var rule in rules)
            {
                if (!rule.IsSpellChainValid(chain, isCompleted))
                {
                    return false;
                }
            }

            return true;
        }

        public bool CanEntryBeAdded(ISpellChain chain, IGridEntry entry)
        {
            foreach (var rule in rules)
            {
                if (!rule.CanEntryBeAdded(chain, entry))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
