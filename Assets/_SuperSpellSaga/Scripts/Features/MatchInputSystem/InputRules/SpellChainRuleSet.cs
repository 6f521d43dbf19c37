/*
 * An ordered, changeable list of rules that a chain or a candidate entry must all pass. Rules run
 * in list order and the check stops at the first rule that rejects.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules
{
    public class SpellChainRuleSet : ISpellChainRuleSet
    {
        private readonly List<ISpellChainRule> ruleSet;

        /// <summary>
        /// The params array is copied into a new list, so edits to the caller's array do not reach
        /// this set; with no arguments the set is empty and accepts everything.
        /// </summary>
        public SpellChainRuleSet(params ISpellChainRule[] rules)
        {
            ruleSet = new List<ISpellChainRule>(rules);
        }

        public void AddRule(ISpellChainRule rule)
        {
            ruleSet.Add(rule);
        }

        public void RemoveRule(ISpellChainRule rule)
        {
            // List.Remove drops only the first matching item, so a rule added twice is left in
            // once.
            ruleSet.Remove(rule);
        }

        public IEnumerable<ISpellChainRule> GetRules()
        {
            // Returns the internal list itself, so anyone holding it sees later AddRule and
            // RemoveRule changes.
            return ruleSet;
        }

        public bool IsSpellChainValid(ISpellChain spellChain, ObscuredBool isCompleted)
        {
            foreach (var rule in ruleSet)
            {
                if (!rule.IsSpellChainValid(spellChain, isCompleted))
                {
                    return false;
                }
            }

            return true;
        }

        public bool CanEntryBeAdded(ISpellChain spellChain, IGridEntry entry)
        {
            foreach (var rule in ruleSet)
            {
                if (!rule.CanEntryBeAdded(spellChain, entry))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
