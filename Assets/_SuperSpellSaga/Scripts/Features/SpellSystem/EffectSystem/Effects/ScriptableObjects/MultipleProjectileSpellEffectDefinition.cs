/*
 * Builds a volley of projectiles: the single projectile effect of the parent definition is wrapped
 * in a RepeatedSpellEffect with projectileCount, intervalTicks and the repeat count modifier.
 * Subclasses override GetProjectileEffect to change what each repetition fires, while the
 * repetition settings stay here.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals.Analysis;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Scriptables.SpellAudio;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.EffectImpl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.DynamicRepeatCountModifier;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects
{
	[CreateAssetMenu(fileName = "SpellEffect_MultipleProjectiles", menuName = "SuperSpellSaga/Spells/Effects/Multiple projectiles", order = 77)]
    public class MultipleProjectileSpellEffectDefinition : ProjectileSpellEffectDefinition
	{
		[SerializeField]
		private ObscuredInt projectileCount = default;
        [SerializeField]
        private ObscuredInt intervalTicks = default;
        [SerializeField]
        private ADynamicRepeatCountDefinition modifier = default;
        [SerializeField]
        private int additionalProjectilePreloadCount = default;

		/// <summary>
		/// Returns the count as set on the asset; the modifier is not applied here.
		/// </summary>
		public ObscuredInt ProjectileCount
		{
			get { return projectileCount; }
		}

		public override ISpellEffect GetEffect()
		{
			return new RepeatedSpellEffect(GetProjectileEffect(), projectileCount, intervalTicks, modifier);
		}

		public virtual ISpellEffect GetProjectileEffect()
		{
            // base.GetEffect is required: calling GetEffect instead would reach this class's own
            // override and recurse without end.
            return base.GetEffect();
		}
	}
}
