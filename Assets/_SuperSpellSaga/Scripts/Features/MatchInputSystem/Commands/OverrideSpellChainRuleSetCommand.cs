/*
 * Replaces the spell chain rule set on the player input model with the given one; later validity
 * checks, such as the grid-change handling, use whichever rule set was stored last.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Commands
{
    public class OverrideSpellChainRuleSetCommand : ICommand<ISpellChainRuleSet>
    {
        private readonly MatchPlayerInputModel model;

        public OverrideSpellChainRuleSetCommand(MatchPlayerInputModel model)
        {
            this.model = model;
        }

        public void Execute(ISpellChainRuleSet ruleSet)
        {
            model.SpellChainRuleSet = ruleSet;
        }
    }
}
