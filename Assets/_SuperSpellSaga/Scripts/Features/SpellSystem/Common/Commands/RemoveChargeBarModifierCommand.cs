/*
 * Removes one charge bar modifier from a player by passing both values to the
 * ChargeBarModifierModel given at construction. The command holds no state of its own beyond that
 * model reference.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.SpellChargeModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Commands
{
    public class RemoveChargeBarModifierCommand : ICommand<SuperSpellPlayer, ChargeBarModifier>
    {
        private readonly ChargeBarModifierModel model;

        public RemoveChargeBarModifierCommand(ChargeBarModifierModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// Arguments are forwarded unchanged, and the model alone decides what happens if the
        /// player does not hold this modifier.
        /// </summary>
        public void Execute(SuperSpellPlayer player, ChargeBarModifier modifier)
        {
            model.RemoveModifier(player, modifier);
        }
    }
}
