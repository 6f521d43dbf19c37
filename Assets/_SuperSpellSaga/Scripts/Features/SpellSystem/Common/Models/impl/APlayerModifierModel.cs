/*
 * Holds an ordered chain of integer modifiers per player and folds a value through it, passing
 * each modifier's output into the next in the order they were added. T limits which modifiers
 * callers may add or remove, while storage uses the shared interface type. Every add or remove
 * raises OnModifiersChanged.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl
{
    public abstract class APlayerModifierModel<T> where T : IPlayerModifier<ObscuredInt>
    {
        /// <summary>
        /// Player keys are matched with SuperSpellPlayerComparer.Instance rather than default
        /// equality.
        /// </summary>
        protected readonly Dictionary<SuperSpellPlayer, List<IPlayerModifier<ObscuredInt>>> currentModifiers = new Dictionary<SuperSpellPlayer, List<IPlayerModifier<ObscuredInt>>>(SuperSpellPlayerComparer.Instance);

        /// <summary>
        /// Example: 10 passed through a +5 modifier and then a ×2 modifier gives 30, and the
        /// reverse order gives 25. A player without an entry gets value back unchanged.
        /// </summary>
        public ObscuredInt GetModifier(SuperSpellPlayer player, SpellDefinition spell, ObscuredInt value)
        {
            if (currentModifiers.ContainsKey(player))
            {
                ObscuredInt modifiedValue = value;

                foreach (IPlayerModifier<ObscuredInt> modifier in currentModifiers[player])
                {
                    modifiedValue = modifier.Modify(player, spell, modifiedValue);
                }

                return modifiedValue;
            }
            return value;
        }

        public event Action OnModifiersChanged;
        public void AddModifier(SuperSpellPlayer player, T modifier)
        {
            if (!currentModifiers.ContainsKey(player))
            {
                currentModifiers.Add(player, new List<IPlayerModifier<ObscuredInt>>());
            }

            currentModifiers[player].Add(modifier);

            OnModifiersChanged.TryInvoke();
        }

        /// <summary>
        /// The event is raised even when the player has no entry or the modifier was not in the
        /// list.
        /// </summary>
        public void RemoveModifier(SuperSpellPlayer player, T modifier)
        {
            if (currentModifiers.ContainsKey(player))
            {
                currentModifiers[player].Remove(modifier);
            }

            OnModifiersChanged.TryInvoke();
        }
    }
}
