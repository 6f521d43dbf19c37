/*
 * Adds a spell power modifier for a player by delegating to the SpellPowerModifierModel held from
 * construction.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Commands
{
    public class AddSpellPowerModifierCommand : ICommand<SuperSpellPlayer, ISpellPowerModifier>
    {
        private readonly SpellPowerModifierModel model;
        public AddSpellPowerModifierCommand(SpellPowerModifierModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// Typed on the ISpellPowerModifier interface, so any implementation can be passed in, and
        /// the command adds no checks of its own.
        /// </summary>
        public void Execute(SuperSpellPlayer player, ISpellPowerModifier modifier)
        {
            model.AddModifier(player, modifier);
        }
    }
}
