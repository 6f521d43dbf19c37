/*
 * Adds a heal effect modifier for a player through the HealEffectModifierModel it was built with,
 * forwarding the pair unchanged.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.HealEffectModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Commands
{
    public class AddHealEffectModifierCommand : ICommand<SuperSpellPlayer, AHealEffectModifier>
    {
        private readonly HealEffectModifierModel model;
        public AddHealEffectModifierCommand(HealEffectModifierModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// Accepts any AHealEffectModifier subtype, and the model receives the concrete modifier as
        /// passed.
        /// </summary>
        public void Execute(SuperSpellPlayer player, AHealEffectModifier modifier)
        {
            model.AddModifier(player, modifier);
        }
    }
}
