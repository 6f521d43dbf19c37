/*
 * Removes one spell power modifier from a player by passing both values to the
 * SpellPowerModifierModel given at construction. The command holds no state of its own beyond that
 * model reference.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Commands
{
    public class RemoveSpellPowerModifierCommand : ICommand<SuperSpellPlayer, ISpellPowerModifier>
    {
        private readonly SpellPowerModifierModel model;

        public RemoveSpellPowerModifierCommand(SpellPowerModifierModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// Takes the ISpellPowerModifier interface, so any implementation can be passed, and the
        /// model alone decides how it is removed.
        /// </summary>
        public void Execute(SuperSpellPlayer player, ISpellPowerModifier modifier)
        {
            model.RemoveModifier(player, modifier);
        }
    }
}
