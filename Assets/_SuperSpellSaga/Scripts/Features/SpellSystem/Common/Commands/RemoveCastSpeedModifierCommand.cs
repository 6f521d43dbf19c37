/*
 * Passes a player and a cast speed modifier to the model's RemoveModifier, so it can act on a
 * modifier added earlier only when both commands were built with the same model instance.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.CastSpeedModifier;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Commands
{
    public class RemoveCastSpeedModifierCommand : ICommand<SuperSpellPlayer, CastSpeedModifier>
    {
        private readonly CastSpeedModifierModel model;
        public RemoveCastSpeedModifierCommand(CastSpeedModifierModel model)
        {
            this.model = model;
        }
        /// <summary>
        /// What happens when a modifier that was never added is removed is left to the model.
        /// </summary>
        public void Execute(SuperSpellPlayer param1, CastSpeedModifier param2)
        {
            model.RemoveModifier(param1, param2);
        }
    }
}
