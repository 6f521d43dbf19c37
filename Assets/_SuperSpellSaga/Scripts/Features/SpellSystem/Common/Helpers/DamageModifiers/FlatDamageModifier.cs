/*
 * Subtracts a fixed amount and clamps at zero: 10 minus 4 gives 6, while 3 minus 4 gives 0 instead
 * of -1.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.ModifierAPI.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.DamageModifiers
{
    public class FlatDamageModifier : IModifier<ObscuredInt>
    {
        private readonly ObscuredInt amount;

        public FlatDamageModifier(ObscuredInt amount)
        {
            this.amount = amount;
        }

        public ObscuredInt Modify(ObscuredInt value) => Mathf.Max(0, value - amount);
    }
}
