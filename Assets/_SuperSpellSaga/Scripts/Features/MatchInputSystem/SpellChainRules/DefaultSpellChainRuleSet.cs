/*
 * The standard rule set: seven rules checked in this order, with a minimum chain length of 2 and
 * tokens that are not consumable left out.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.SpellChainRules
{
    public class DefaultSpellChainRuleSet : SpellChainRuleSet
    {
        /// <summary>
        /// Since every rule must pass, the order only decides which rule stops the check first.
        /// </summary>
        public DefaultSpellChainRuleSet()
            : base(new StartScrollSpellChainRule(),
                   new AdjacentEntriesSpellChainRule(),
                   new NoClearedEntriesSpellChainRule(),
                   new ManaTypeSpellChainRule(),
                   new NoDisabledScrollsSpellChainRule(),
                   new TokenScrollsSpellChainRule(false),
                   new MinimalLengthSpellChainRule(2))
        {
        }
    }
}
