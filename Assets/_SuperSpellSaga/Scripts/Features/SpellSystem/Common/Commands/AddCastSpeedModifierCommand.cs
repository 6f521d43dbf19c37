/*
 * Applies a cast speed modifier to a player by handing both to the CastSpeedModifierModel given at
 * construction. The command keeps no state of its own, so every effect lives in that model.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.CastSpeedModifier;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Commands
{
    public class AddCastSpeedModifierCommand : ICommand<SuperSpellPlayer,CastSpeedModifier>
    {
        private readonly CastSpeedModifierModel model;
        /// <summary>
        /// The model is not null-checked here, so a null model fails only when Execute runs.
        /// </summary>
        public AddCastSpeedModifierCommand(CastSpeedModifierModel model)
        {
            this.model = model;
        }
        public void Execute(SuperSpellPlayer param1, CastSpeedModifier param2)
        {
            model.AddModifier(param1, param2);
        }
    }
}
