/*
 * Removes one heal effect modifier from a player by passing both values to the
 * HealEffectModifierModel given at construction. The command holds no state of its own beyond that
 * model reference.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.HealEffectModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Commands
{
    public class RemoveHealModifierCommand : ICommand<SuperSpellPlayer, AHealEffectModifier>
    {
        private readonly HealEffectModifierModel model;

        public RemoveHealModifierCommand(HealEffectModifierModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// Any AHealEffectModifier subtype can be passed, and the model alone decides how its
        /// removal is applied.
        /// </summary>
        public void Execute(SuperSpellPlayer player, AHealEffectModifier modifier)
        {
            model.RemoveModifier(player, modifier);
        }
    }
}
