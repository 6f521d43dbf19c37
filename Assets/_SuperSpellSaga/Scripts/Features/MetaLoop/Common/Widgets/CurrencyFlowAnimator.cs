/*
 * Plays a currency gain or loss as a pooled particle burst flying between a screen position and
 * the currency anchor, and drives the currency widget's count animation alongside it. Each Animate
 * call takes an animator from the pool, which goes back through FinishedCallback once all of its
 * particles have arrived. For a gain the count starts when the particles reach the anchor; for a
 * loss it starts at once while the particles fly away.
 */
using UnityUtilities.Pooling;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.RewardAnimation;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    public class CurrencyFlowAnimator : MonoBehaviour
    {
        [SerializeField]
        private CurrencyWidget currencyWidget;
        [SerializeField]
        private ParticleAttractorAnimator particleAnimatorPrefab;
        [SerializeField]
        private Transform currencyAnchor;
        [SerializeField]
        private int particleCount = 30;
        [SerializeField]
        private AAudioProvider arriveAudioProvider;
        [SerializeField]
        private AAudioProvider spawnAudioProvider;

        private ComponentPool<ParticleAttractorAnimator> animatorPool;
        
        private void Awake()
        {
            // Pooled animators are parented under the currency anchor, and two are created up
            // front in Awake.
            animatorPool = new ComponentPool<ParticleAttractorAnimator>(particleAnimatorPrefab, 5)
            {
                Parent = currencyAnchor
            };
            animatorPool.FillPool(2);
        }

        public void Animate(CurrencyAnimationEntry data, Vector2 position, float lerpDuration)
        {
            var animator = animatorPool.Get();
            
            var parameters = new ParticleAttractorAnimator.Parameters
            {
                ParticleCount = particleCount,
                FinishedCallback = () => animatorPool.Pool(animator), 
                ReachedTargetCallback = () =>
                {
                    if (arriveAudioProvider != null)
                    {
                        GlobalContext.GetService<AudioPlayerService>().PlaySound(arriveAudioProvider.GetAudioClip(), EAudioCategory.Effect);
                    }
                },
            };
        
            if (data.IsPositive)
            {
                parameters.SpawnPosition = position;
                parameters.TargetPosition = currencyAnchor.position;
                // Added after the arrive-sound delegate, so it runs after the sound. If the
                // animator fires once per particle, the later calls pass the same NewAmount, and
                // because AmountWidget queues only the difference from its last target, they add
                // nothing.
                parameters.ReachedTargetCallback += () => currencyWidget.AnimateAmount(data.NewAmount, lerpDuration);
            }
            else
            {
                parameters.SpawnPosition = currencyAnchor.position;
                parameters.TargetPosition = position;
                // For a loss the number starts counting right away instead of waiting for an
                // arrival.
                currencyWidget.AnimateAmount(data.NewAmount, lerpDuration);
            }
        
            animator.AnimateParticles(parameters);
            
            if (spawnAudioProvider != null)
            {
                // The spawn sound plays once per call, after emission has started, for both
                // directions.
                GlobalContext.GetService<AudioPlayerService>().PlaySound(spawnAudioProvider.GetAudioClip(), EAudioCategory.Effect);
            }
        }
    }
}
