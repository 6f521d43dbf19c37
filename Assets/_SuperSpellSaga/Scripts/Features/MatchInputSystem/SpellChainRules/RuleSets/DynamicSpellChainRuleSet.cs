/*
 * A rule set whose rules can be turned on and off without being removed. Each rule is wrapped in a
 * RuleEntry that holds an active flag. Checks skip inactive entries and otherwise need every
 * active rule to pass, stopping at the first rejection. Rules are found by reference, so turning a
 * rule on or off needs the same instance that was added.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.SpellChainRules.RuleSets
{
    public class DynamicSpellChainRuleSet : ISpellChainRuleSet
    {
        private class RuleEntry
        {
            public readonly ISpellChainRule Rule;
            public bool IsActive;

            public RuleEntry(ISpellChainRule rule)
            {
                Rule = rule;
                IsActive = true;
            }
        }

        private readonly List<RuleEntry> ruleSet;

        public DynamicSpellChainRuleSet()
        {
            ruleSet = new List<RuleEntry>();
        }

        public DynamicSpellChainRuleSet(ISpellChainRuleSet source)
            : this()
        {
            // Copies the source's rules once, when this set is built, and all start active; rules
            // added to the source later do not appear here.
            foreach (var sourceRule in source.GetRules())
            {
                ruleSet.Add(new RuleEntry(sourceRule));
            }
        }

        public void AddRule(ISpellChainRule rule)
        {
            var ruleEntry = new RuleEntry(rule);
            ruleSet.Add(ruleEntry);
        }

        public void SetRuleState(ISpellChainRule rule, ObscuredBool isActive)
        {
            // Finds the rule by reference; an unknown rule is added, not ignored, so
            // SetRuleState(rule, false) registers a new inactive rule, and for a duplicate only
            // the first copy changes.
            var ruleEntry = ruleSet.Find(ruleEntry1 => ruleEntry1.Rule == rule);
            if (ruleEntry == null)
            {
                ruleEntry = new RuleEntry(rule);
                ruleSet.Add(ruleEntry);
            }
            ruleEntry.IsActive = isActive;
        }

        public ObscuredBool GetRuleState(ISpellChainRule rule)
        {
            var ruleEntry = ruleSet.Find(ruleEntry1 => ruleEntry1.Rule == rule);

            // An unknown rule reports as inactive.
            return ruleEntry != null && ruleEntry.IsActive;
        }

        public IEnumerable<ISpellChainRule> GetRules()
        {
            // Inactive rules are yielded too, so a DynamicSpellChainRuleSet built from this one
            // gets them back as active.
            foreach (var ruleEntry in ruleSet)
            {
                yield return ruleEntry.Rule;
            }
        }

        public bool IsSpellChainValid(ISpellChain spellChain, ObscuredBool isCompleted)
        {
            foreach (var ruleEntry in ruleSet)
            {
                if (ruleEntry.IsActive && !ruleEntry.Rule.IsSpellChainValid(spellChain, isCompleted))
                {
                    return false;
                }
            }

            return true;
        }

        public bool CanEntryBeAdded(ISpellChain spellChain, IGridEntry entry)
        {
            foreach (var ruleEntry in ruleSet)
            {
                if (ruleEntry.IsActive && !ruleEntry.Rule.CanEntryBeAdded(spellChain, entry))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
