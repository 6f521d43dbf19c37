/*
 * Sets the spell chain rule set on the player input model to the given one, replacing any rule set
 * stored before, including one stored by the override command.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Commands
{
    public class SetSpellChainInputRulesCommand : ICommand<ISpellChainRuleSet>
    {
        private readonly MatchPlayerInputModel model;

        public SetSpellChainInputRulesCommand(MatchPlayerInputModel model)
        {
            this.model = model;
        }
        
        public void Execute(ISpellChainRuleSet ruleSet)
        {
            model.SpellChainRuleSet = ruleSet;
        }
    }
}
