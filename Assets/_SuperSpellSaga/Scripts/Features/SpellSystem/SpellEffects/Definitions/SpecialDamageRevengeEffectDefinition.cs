/*
 * Wraps a single serialized damage cap into a SpecialDamageRevengeEffect.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
	using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
	using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;

	[CreateAssetMenu(fileName = "SpellEffect_SpecialDamage", menuName = "SuperSpellSaga/Spells/Effects/Special Damage/Revenge", order = 82)]
	public class SpecialDamageRevengeEffectDefinition : ASpellEffectDefinition
	{
        /// <summary>
        /// Defaults to 0 and is passed unchanged; how 0 is treated is up to
        /// SpecialDamageRevengeEffect.
        /// </summary>
        [SerializeField]
        private ObscuredInt damageCap = 0;

		public override ISpellEffect GetEffect()
		{
			return new SpecialDamageRevengeEffect(damageCap);
		}
	}
}
