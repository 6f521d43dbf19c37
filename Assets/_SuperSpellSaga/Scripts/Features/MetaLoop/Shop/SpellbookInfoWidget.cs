/*
 * Fills a tooltip text with a spellbook's details: the total spell points, the soft currency and
 * four min–max point ranges from the context. A range whose min is not below its max shows as a
 * single localized number; any other range becomes a localized range label.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
	public class SpellbookInfoWidget : AWidget
	{
		[SerializeField] private LocalizedTextComponent descriptionTxt;
		
		protected override void InitializeWidget()
		{
			base.InitializeWidget();
		}

		public void Configure(SpellbookShopPackageContext context)
		{
			float points = context.GetTotalSpellPoints(false);
			
			// When either array has fewer than four entries, the text is left unchanged.
			if (context.MinimalPoints.Length >= 4 && context.MaximalPoints.Length >= 4)
			{
				descriptionTxt.SetText(new LocalizedText("label_shop_spellbook_details_tooltip",
					GetNumbersString(Mathf.RoundToInt(points)),
					GetNumbersString(Mathf.RoundToInt(context.SoftCurrency)),
					GetNumbersString(context.MinimalPoints[0], context.MaximalPoints[0]),
					GetNumbersString(context.MinimalPoints[1], context.MaximalPoints[1]),
					GetNumbersString(context.MinimalPoints[2], context.MaximalPoints[2]),
					GetNumbersString(context.MinimalPoints[3], context.MaximalPoints[3])
				));
			}
		}
		
		/// <summary>
		/// A single value reuses the range path with equal bounds, so it always prints as one
		/// number.
		/// </summary>
		ILocalizedText GetNumbersString(int number)
		{
			return GetNumbersString(number, number);
		}
		
		ILocalizedText GetNumbersString(int min, int max)
		{
			if (min >= max)
			{
				return new LocalizedNumber(min);
			}

			return new LocalizedText("label_shop_spellbook_details_range", new LocalizedNumber(min).Localize(),
				new LocalizedNumber(max).Localize());
		}

		public void Toggle(object anchor)
		{
			// Looks up the visualizer on each call, so this object needs a PopupWidgetVisualizer.
			GetComponent<Assets._SuperSpellSaga.Scripts.UISystem.View.impl.PopupWidgetVisualizer>().Toggle(anchor);
		}
	}
}
