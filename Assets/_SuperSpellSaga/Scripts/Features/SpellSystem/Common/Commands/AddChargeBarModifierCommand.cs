/*
 * Adds a charge bar modifier for a player by passing both straight to the ChargeBarModifierModel
 * supplied in the constructor, and the command stores nothing else.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.SpellChargeModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Commands
{
    public class AddChargeBarModifierCommand : ICommand<SuperSpellPlayer, ChargeBarModifier>
    {
        public AddChargeBarModifierCommand(ChargeBarModifierModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// Neither argument is checked here, so a null player or modifier is handled by the model
        /// exactly as passed.
        /// </summary>
        public void Execute(SuperSpellPlayer player, ChargeBarModifier modifier)
        {
            model.AddModifier(player, modifier);
        }

        private readonly ChargeBarModifierModel model;
    }
}
