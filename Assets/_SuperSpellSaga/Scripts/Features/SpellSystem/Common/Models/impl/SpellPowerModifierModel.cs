/*
 * Maps each player to a list of spell power modifiers; every read, add and remove goes through
 * GetOrAdd, and GetModifiers returns that list itself, so callers see later additions and
 * removals.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using ClassExtensions.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl
{
    public class SpellPowerModifierModel : ISpellPowerModifierModel
    {
        private readonly Dictionary<SuperSpellPlayer, List<ISpellPowerModifier>> modifiers;

        public SpellPowerModifierModel()
        {
            modifiers = new Dictionary<SuperSpellPlayer, List<ISpellPowerModifier>>();
        }

        public List<ISpellPowerModifier> GetModifiers(SuperSpellPlayer player) => modifiers.GetOrAdd(player);

        public void AddModifier(SuperSpellPlayer player, ISpellPowerModifier modifier) => modifiers.GetOrAdd(player).Add(modifier);

        /// <summary>
        /// List.Remove drops only the first match, so a modifier added twice needs two removals.
        /// </summary>
        public void RemoveModifier(SuperSpellPlayer player, ISpellPowerModifier modifier) => modifiers.GetOrAdd(player).Remove(modifier);
    }
}
