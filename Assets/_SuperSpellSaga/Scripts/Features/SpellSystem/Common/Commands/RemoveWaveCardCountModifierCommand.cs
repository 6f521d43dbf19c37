/*
 * Removes one wave card count modifier from a player by passing both values to the
 * WaveCardCountModifierModel given at construction. The command holds no state of its own beyond
 * that model reference.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.WaveCardCountModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Commands
{
    public class RemoveWaveCardCountModifierCommand : ICommand<SuperSpellPlayer, AWaveCardCountModifier>
    {
        private readonly WaveCardCountModifierModel model;

        public RemoveWaveCardCountModifierCommand(WaveCardCountModifierModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// Any AWaveCardCountModifier subtype can be passed, and the model alone decides what
        /// happens if the player does not hold it.
        /// </summary>
        public void Execute(SuperSpellPlayer player, AWaveCardCountModifier modifier)
        {
            model.RemoveModifier(player, modifier);
        }
    }
}
