/*
 * Adds a wave card count modifier for a player by forwarding it to the WaveCardCountModifierModel
 * given in the constructor.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.WaveCardCountModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Commands
{
    public class AddWaveCardCountModifierCommand : ICommand<SuperSpellPlayer, AWaveCardCountModifier>
    {
        private readonly WaveCardCountModifierModel model;
        public AddWaveCardCountModifierCommand(WaveCardCountModifierModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// Accepts any AWaveCardCountModifier subtype, and because only the model reference is
        /// held, repeated calls all act on that one model.
        /// </summary>
        public void Execute(SuperSpellPlayer player, AWaveCardCountModifier modifier)
        {
            model.AddModifier(player, modifier);
        }
    }
}
