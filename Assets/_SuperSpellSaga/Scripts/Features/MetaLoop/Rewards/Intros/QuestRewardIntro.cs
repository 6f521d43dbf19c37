/*
 * Runs the reward intro after a quest. Setup writes text from the main hero's sex and name, places
 * the main hero's UI character, fills the support slots and shows the combined support bonus.
 * Every support slot and the ad visuals start hidden; Event_ShowSupporters reveals the filled
 * slots one by one at a fixed interval and then the ad visuals. The quest-finished achievement
 * update is forced both when the hero animation plays and when the intro hides.
 */
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros
{
	public class QuestRewardIntro : SimpleRewardIntro<QuestIntroSetup>
	{
		[SerializeField]
		private HeroAnchor heroAnchor;

		[SerializeField]
		private LocalizedTextComponent introTxt;

		[SerializeField]
		private LocalizedTextComponent supportBonusTxt;

		[SerializeField]
		private QuestRewardIntroHeroSlot[] supportSlots;

		[SerializeField]
		private GameObject adBonusVisuals;

		[SerializeField]
		private GameObject supportContainer;

		[SerializeField]
		private float supportSlotShowInterval = 0.2f;

		private UISpineCharacter mainHero;

		private int filledSupportSlots;

		private bool hasAdBonus;

		protected override void Setup(QuestIntroSetup setup)
		{
			base.Setup(setup);

			CharacterDefinition mainHeroDefinition = setup.MainHero.Definition;
			// The text key is built by appending the hero's sex string, and the hero's name is
			// passed as a nested localized argument.
			introTxt.SetText(new LocalizedText("label_heroExperience_questRewards_" + (string) mainHeroDefinition.Details.CharacterSex, new LocalizedText((string) mainHeroDefinition.Details.CharacterName)));

			mainHero = Instantiate(setup.MainHero.ActiveSkin.LoadUiPrefab());
			heroAnchor.SetHero(mainHero, -1f);

			adBonusVisuals.SetActive(false);

			hasAdBonus = setup.HasAdBonus;

			// The support panel appears only when there are support heroes or an ad bonus.
			if (setup.SupportHeroes.Count > 0 || setup.HasAdBonus)
			{
				supportContainer.SetActive(true);

				float supportBonus = GetSupportBonus(setup.HasAdBonus, setup.SupportHeroes);
				supportBonusTxt.SetText(new LocalizedPercentage(supportBonus, -int.MaxValue, int.MaxValue));

				// Capped at the number of slot widgets, so five support heroes with three widgets
				// fill three slots, while the bonus above still counts all five.
				filledSupportSlots = Mathf.Min(setup.SupportHeroes.Count, supportSlots.Length);

				for (int index = 0; index < filledSupportSlots; index++)
				{
					supportSlots[index].SetHero(setup.SupportHeroes[index]);
				}
			}
			else
			{
				supportContainer.SetActive(false);
			}

			// Every slot is hidden after being filled; ShowSupporters brings back only the filled
			// ones.
			for (int index = 0; index < supportSlots.Length; index++)
			{
				supportSlots[index].Hide();
			}
		}

		private float GetSupportBonus(bool hasAdBonus, List<Hero> supportHeroes)
		{
			float bonus = 0f;

			for (int index = 0; index < supportHeroes.Count; index++)
			{
				Hero supportHero = supportHeroes[index];
				bonus += SuperSpellTypes.GetSupportSlotBonus(supportHero.Level);
			}

			if (hasAdBonus)
			{
				bonus += GlobalContext.GetService<AdService>().GetQuestAdBonus();
			}

			return bonus;
		}

		private void Event_PlayHeroAnimation()
		{
			TriggerAchievement();

			if (mainHero != null)
			{
				mainHero.PlayQuestFinishedAnimation();
			}
		}

		private void Event_ShowSupporters()
		{
			StartCoroutine(ShowSupporters());
		}

		private IEnumerator ShowSupporters()
		{
			// A single WaitForSeconds is reused for every step of the reveal.
			WaitForSeconds wait = new WaitForSeconds(supportSlotShowInterval);

			for (int index = 0; index < filledSupportSlots; index++)
			{
				supportSlots[index].Show();
				// The wait follows each slot, so the ad visuals appear one interval after the last
				// support slot.
				yield return wait;
			}

			if (hasAdBonus)
			{
				adBonusVisuals.SetActive(true);
			}
		}

		public override void Hide()
		{
			base.Hide();
			// The achievement update is also forced when the intro closes, whether or not
			// Event_PlayHeroAnimation ran.
			TriggerAchievement();
		}

		private void TriggerAchievement()
		{
			GlobalContext.GetService<GlobalAchievementService>().ForceAchievementUpdate(EPlayerStatTypes.QuestFinished);
		}
	}
}
