/*
 * Plays the hero XP reward sequence after a spell upgrade. Play sends one particle per earned XP
 * point toward the level widget. When the particles arrive, the reached-target callback starts a
 * coroutine that fills the XP bar from the previous value to the previous value plus the earned
 * XP. After that, it either plays the level-up animation and opens the level-up dialog, or waits
 * briefly. The caller's FinishedCallback runs at the end, and in the level-up case it runs only
 * when the dialog closes. Stop cancels both the coroutines and the particles.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.HeroLevelUp;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.View;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using System;
using System.Collections;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree
{
	public class HeroXpAnimator : MonoBehaviour
	{
		/// <summary>
		/// Durations in seconds: XpUpdateDuration is the length of the bar fill, and
		/// PostUpdateDelay is the wait before finishing when there is no level-up.
		/// </summary>
		[Serializable]
		public class Config
        {
			public float XpUpdateDuration = 0.5f;
			public float PostUpdateDelay = 0.5f;
        }

        
        [SerializeField] private Config config;
		
		[SerializeField] private CharacterLevelWidget levelWidget;
		
		[SerializeField] private ParticleAttractorAnimator particleAnimator;

		[SerializeField] private AAudioProvider spawnAudio;

		public void Play(Data data)
		{
			ParticleAttractorAnimator.Parameters arguments = default;
			// The particle count equals the earned XP amount.
			arguments.ParticleCount = data.Upgrade.EarnedHeroXp;
			// The lambda captures this copy of the Data struct, so the XP animation uses the
			// values given to Play.
			arguments.ReachedTargetCallback = () => OnXpReachedTarget(data);
			arguments.SpawnPosition = data.SpawnPosition;
			arguments.TargetPosition = this.levelWidget.CurrencyTarget.position;
			
			this.particleAnimator.AnimateParticles(arguments);
			
			if(spawnAudio != null)
				GlobalContext.GetService<AudioPlayerService>().PlaySound(spawnAudio.GetAudioClip(), EAudioCategory.Effect);
		}

		private void OnXpReachedTarget(Data data)
		{
			StartCoroutine(AnimateXp(data));
		}

		private IEnumerator AnimateXp(Data data)
		{
			SpellUpgradeResult upgrade = data.Upgrade;

			// Example: a previous XP of 40 plus 25 earned gives an end value of 65 for the bar
			// animation.
			int upgradedHeroXp = upgrade.PreviousHeroXp + upgrade.EarnedHeroXp;
			
			IEnumerator xpAnimator;
			// The max-level branch passes no required XP, so the widget fills toward its max-level
			// display instead of a threshold.
			if (upgrade.Spell.Owner.Owner.IsMaxLevel)
			{
				xpAnimator = this.levelWidget.AnimateMaxLevelProgress(
					this.config.XpUpdateDuration,
					upgrade.PreviousHeroXp,
					upgradedHeroXp);
			}
			else
			{
				xpAnimator = this.levelWidget.AnimateProgress(
					this.config.XpUpdateDuration,
					upgrade.PreviousHeroXp,
					upgradedHeroXp,
					upgrade.RequiredHeroXp);
			}
			
			// The yield makes this coroutine wait until the bar fill finishes, and
			// StopAllCoroutines in Stop also halts it.
			yield return StartCoroutine(xpAnimator);
			
			if (upgrade.HeroLevelUp)
			{
				// Yielding the enumerator runs the level-up animation as a nested coroutine before
				// the dialog opens.
				yield return this.levelWidget.AnimateLevelUp();
				
				HeroLevelUpDialogContext context = new();
				context.Character = upgrade.Spell.Owner.Owner;
				// The finished callback is passed to the dialog, so the sequence ends when the
				// dialog closes, not here.
				context.ClosedCallback = data.FinishedCallback;
				
				GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<HeroLevelUpDialog>(context);
			}
			else
			{
				yield return new WaitForSeconds(this.config.PostUpdateDelay);
				data.FinishedCallback.TryInvoke();
			}
		}

		public void Stop()
		{
			StopAllCoroutines();
			particleAnimator.Stop();
		}
		
		/// <summary>
		/// Inputs for one playback: the upgrade result, where the particles spawn, and what to run
		/// when the sequence ends.
		/// </summary>
		public struct Data
        {
			public SpellUpgradeResult Upgrade;
			public Vector2 SpawnPosition;
			public Action FinishedCallback;
        }
	}
}
