/*
 * Emits a burst of currency particles at a spawn point and can later pull them toward a target.
 * SpawnParticles records the spawn point, clamps the particle count, and emits the burst with the
 * attractor module switched off. It gives the attractor the same emit settings and count.
 * AttractParticles then points the attractor at the target and switches it on. PlayAnimation runs
 * these two steps with a delay between them, and StopParticles switches off the attractor and
 * clears every particle.
 */
using Assets.GameToolBox.UnityUtilities.Particles.Modules;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using GameUtilities.Communication.Registries.impl;
using System;
using System.Collections;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree
{
	public class CurrencyParticleAnimator : MonoBehaviour
	{
		[SerializeField] private float attractionDistanceThreshold = 10f;
		
		[SerializeField] private int defaultParticleCount = 10;
		[SerializeField] private int minimalParticleCount = 1;
		[SerializeField] private int maximalParticleCount = 100;
		
		[SerializeField] private ParticleSystem particleSystem;
		[SerializeField] private ParticleAttractorModule attractionModule;
		
		[SerializeField] private AAudioProvider spawnSound;

		/// <summary>
		/// Overwritten by each SpawnParticles call, so the distance methods measure from the most
		/// recent spawn point, or from Vector3.zero before any spawn.
		/// </summary>
		private Vector3 origin;
		
		public ParticleAttractorModule AttractionModule => this.attractionModule;
		
		public event Action OnCurrencyReachedTarget;
		
		
		
		
		public void SpawnParticles(Vector3 spawnPosition)
		{
			SpawnParticles(defaultParticleCount, spawnPosition);
		}

		public void SpawnParticles(int currencyAmount, Vector3 spawnPosition)
		{
			this.origin = spawnPosition;
			ParticleSystem.EmitParams emitParams = new()
			{
				position = spawnPosition,
				applyShapeToPosition = true
			};
			// The attractor stays off while the burst is emitted and is only switched on by
			// AttractParticles.
			attractionModule.enabled = false;
			// With the default limits of 1 and 100, an amount of 0 emits 1 particle, 37 emits 37,
			// and 250 emits 100.
			int allToSpawnParticlesCount = Mathf.Clamp(currencyAmount, minimalParticleCount, maximalParticleCount);
			attractionModule.Parameters = new(emitParams, allToSpawnParticlesCount);
			particleSystem.Emit(emitParams, allToSpawnParticlesCount);
			
			if(spawnSound != null)
				GlobalContext.GetService<AudioPlayerService>().PlaySound(spawnSound.GetAudioClip());
		}

		public void AttractParticles(Transform target)
		{
			attractionModule.AttractorPosition = target.position;
			attractionModule.enabled = true;
			// Resets the module after the new attractor position is set and the module is enabled.
			attractionModule.ResetModule();
		}

		public float GetAttractionDistance(Transform target)
		{
			return Vector3.Distance(target.position, origin);
		}
		
		public float GetAttractionDistance2D(Transform target)
		{
			// Both points are converted to Vector2, so any difference in z is ignored.
			return Vector2.Distance(origin, target.position);		
		}

		public void SetParticleMaterial(Material material)
		{
			// Reads the renderer from the attractor module's GameObject, and sharedMaterial
			// changes the material for every renderer that shares it.
			attractionModule.GetComponent<ParticleSystemRenderer>().sharedMaterial = material;
		}

		public IEnumerator PlayAnimation(Vector3 spawnPosition, Transform target, float attractionDelay)
		{
			// Uses defaultParticleCount, not a currency amount, and the delay only takes effect
			// when this runs through StartCoroutine.
			SpawnParticles(spawnPosition);
			yield return new WaitForSeconds(attractionDelay);
			AttractParticles(target);
		}

		public void StopParticles()
		{
			attractionModule.enabled = false;
			attractionModule.ResetModule();
			particleSystem.Stop();
			// Clear after Stop removes the particles that are still alive, as well as halting
			// emission.
			particleSystem.Clear();
		}
	}
}
