using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    /// <summary>
    /// Base of projectile assets: one projectile flies to each target for the ticks of the
    /// execution speed; on arrival the hit visuals and audio play and the subclass's hit effect
    /// runs for that target.
    /// </summary>
    public abstract class AProjectileSpellEffectDefinition : ASpellEffectDefinition
    {
        [SerializeField]
        private ESpellExecutionSpeeds executionSpeed = default;

        [SerializeField]
        private ProjectileVisualizer projectileVisualizer = default;

        [SerializeField]
        private PrefabVisualizer hitVisualizer = default;

        [SerializeField]
        private SpellAudioDefinition hitAudio = default;

        public override ISpellEffect GetEffect()
        {
            int flyTicks = GlobalContext.GetService<SpellDurationService>().GetExecutionTicks(executionSpeed);
            ISpellEffect hitEffect = new SpellEffectSequence(
                new VisualsSpawnerSpellEffect(hitVisualizer.Clone()),
                new AudioSpellEffect(hitAudio),
                GetOnHitSpellEffect());

            return new ProjectileSpawnerSpellEffect(flyTicks, projectileVisualizer.Clone(), hitEffect);
        }

        /// <summary>
        /// The effect a projectile has on the target it reaches.
        /// </summary>
        protected abstract ASpellEffect GetOnHitSpellEffect();
    }
}
