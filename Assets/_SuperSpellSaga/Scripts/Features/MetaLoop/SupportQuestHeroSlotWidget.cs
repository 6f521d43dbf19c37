/*
 * Extends the quest slot with a percentage bonus label based on the hero's level and a desaturated
 * mana background icon, and blanks the label when the slot is cleared.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
	public class SupportQuestHeroSlotWidget : QuestHeroSlotWidget
	{
		[SerializeField]
		private LocalizedTextComponent slotTxt;

		[SerializeField]
		private Image backgroundIcon;

		private const float manaBackgroundIconScale = 0.6f;

		public override void SetHero(Hero hero)
		{
			base.SetHero(hero);
			// The bonus is recomputed on every call, even when the base skips rebuilding the
			// character for the same hero.
			float bonus = SuperSpellTypes.GetSupportSlotBonus(hero.Level);
			slotTxt.SetText(new LocalizedPercentageBonus(bonus));
		}

		public override void SetManaType(ManaDefinition manaType)
		{
			base.SetManaType(manaType);

			if (manaType != null)
			{
				backgroundIcon.sprite = manaType.DesaturatedIcon;
				backgroundIcon.SetNativeSize();
				// The background icon is scaled by 0.6 after native sizing, slightly more than the
				// 0.57 used for the coloured icon.
				backgroundIcon.rectTransform.sizeDelta *= manaBackgroundIconScale;
			}
		}

		public override void ClearSlot()
		{
			base.ClearSlot();
			// SetSlots also calls ClearSlot on inactive slots, so their labels are blanked too.
			slotTxt.SetText(EmptyText.Instance);
		}
	}
}
