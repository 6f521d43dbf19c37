/*
 * Shows the quest's percentage bonus text, built from the linked slot list's support bonus plus,
 * optionally, the ad service's quest bonus. SetBonus writes a value at once, while AnimateAdBonus
 * tweens the text from an old value to a new one over the serialized duration and ease. Both stop
 * any running tween first, so only one animation writes the text at a time.
 */
using Assets._SuperSpellSaga.Scripts.Features.Ads.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.GameToolBox.DoTweenExtension;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
	public class QuestSupportBonusWidget : AWidget
	{
		[SerializeField]
		private LocalizedTextComponent bonusTxt;

		[SerializeField]
		private QuestSlotListWidget slotListWidget;

		[SerializeField]
		private float animationDuration = 1f;

		[SerializeField]
		private Ease animationEase = Ease.Linear;

		private FloatAnimation bonusAnimation;

		public void SetBonus(float bonus)
		{
			StopAnimation();
			SetBonusText(bonus);
		}

		public float GetTotalBonus(bool hasAdBonus)
		{
			// The sum is live: it reflects whatever heroes the support slots hold when this is
			// called.
			float totalBonus = slotListWidget.GetTotalSupportBonus();

			if (hasAdBonus)
			{
				totalBonus += GlobalContext.GetService<AdService>().GetQuestAdBonus();
			}

			return totalBonus;
		}

		public void UpdateBonus(bool hasAdBonus)
		{
			SetBonus(GetTotalBonus(hasAdBonus));
		}

		public void AnimateAdBonus(float oldBonus, float newBonus)
		{
			StopAnimation();
			AnimationData<float> data = new AnimationData<float>
			{
				StartValue = oldBonus,
				EndValue = newBonus,
				Duration = animationDuration,
				Ease = animationEase
			};

			// SetBonusText is handed to the animation as the callback that receives each animated
			// value.
			bonusAnimation = new FloatAnimation(SetBonusText, data);
			bonusAnimation.Start();
		}

		private void SetBonusText(float bonus)
		{
			bonusTxt.SetText(new LocalizedPercentageBonus(bonus));
		}

		private void StopAnimation()
		{
			if (bonusAnimation != null)
			{
				bonusAnimation.Stop(false);
				bonusAnimation = null;
			}
		}
	}
}
