/*
 * Pairs a rule with the dynamic rule set that holds its enabled state, so an entry can read and
 * toggle that state; both references are fixed at construction.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.SpellChainRules.RuleSets;

namespace Assets._SuperSpellSaga.Scripts.Debugging.View.Match.VOs
{
	public class SpellChainRuleVO
	{
		public readonly ISpellChainRule Rule;

		public readonly DynamicSpellChainRuleSet RuleSet;

		public SpellChainRuleVO(ISpellChainRule rule, DynamicSpellChainRuleSet ruleSet)
		{
			Rule = rule;
			RuleSet = ruleSet;
		}
	}
}
