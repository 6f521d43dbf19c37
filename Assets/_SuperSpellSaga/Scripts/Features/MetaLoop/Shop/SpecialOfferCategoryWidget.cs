/*
 * Shows special-offer shop packages in a fixed set of slots, paged by a PageSelectorWidget.
 * Packages outside the Specials category, or ones already present, are ignored. Each new package
 * goes into the first empty slot, and a pack element is created from the prefab when that slot has
 * none. UpdateOrder sorts all packages by priority, refills the slots, reveals background rows and
 * relayouts the view. A page change rebuilds each slot from the package list, starting at the page
 * number times the slot count.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
	public class SpecialOfferCategoryWidget : ShopPackCategoryWidget
	{
		[SerializeField] private EShopPlacement shopPlacement = EShopPlacement.SpecialOffer;
		
		[SerializeField] private ShopPackElement prefab;
		[SerializeField] private GameObject[] backgroundRows;
		[SerializeField] private List<ShopSlotWidget> slots;
		[SerializeField] private PageSelectorWidget pageSelector;
		
		private int maxShowedRow = -1;

		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SpecialOfferCategoryWidget));

		/// <summary>
		/// Rounds up, so 7 packages over 3 slots gives 3 pages.
		/// </summary>
		private int PageCount { get { return Mathf.CeilToInt((float)shopPackages.Count / slots.Count); } }

		protected override void InitializeWidget()
		{
			base.InitializeWidget();
			
			pageSelector.OnPageChanged += OnPageChanged;
		}

		public override void AddPackage(IShopPackage shopPackage)
		{
			if (shopPackages.Contains(shopPackage))
			{
				return;
			}
			if (shopPackage.Description.Category != EShopPackageCategory.Specials)
			{
				return;
			}

			shopPackages.Add(shopPackage);
			pageSelector.SetPageCount(PageCount);

			if (TryGetEmptySlot(out var slot))
			{
				SetupSlot(slot, shopPackage);
			}
		}

		void SetupSlot(ShopSlotWidget slot, IShopPackage package)
		{
			// A null package keeps the slot's element and only clears the package assigned to the
			// slot.
			if (package != null)
			{
				if (slot.Element == null)
				{
					var element = Instantiate(prefab, slot.RectTransform);
					slot.SetElement(element);
					availableUIPacks.Add(element);
				}

				packBuilder.Build(package, slot.Element);
			}
			slot.SetPackage(package);
		}

		bool TryGetEmptySlot(out ShopSlotWidget widget)
		{
			widget = slots.Find(x => x.IsEmpty());
			return widget != null;
		}

		public override void RemovePackage(IShopPackage shopPackage)
		{
			// The freed slot stays empty; the remaining packages are not shifted into it.
			shopPackages.Remove(shopPackage);
			var slot = slots.Find(inList => inList.Package == shopPackage);

			if (slot != null)
			{
				availableUIPacks.Remove(slot.Element);
				slot.SetPackage(null);
			}
		}

		public override void Relayout(bool includeChildren = false)
		{
			if (layouter != null)
			{
				layouter.RebuildLayout(true);
			}

			if (includeChildren)
			{
				foreach (var pack in availableUIPacks)
				{
					pack.Relayout();
				}
			}
		}
		
		public override void ToggleVisibility()
		{
			// Rows that are already shown are never hidden again, so the scan starts after the
			// highest row shown.
			if(maxShowedRow >= backgroundRows.Length)
				return;
			
			for(int i = maxShowedRow + 1; i < backgroundRows.Length; i++)
			{
				// For example, 6 slots over 2 rows gives 3 slots per row, so row 1 covers slots 3
				// to 5.
				var slotsEachRow = Mathf.CeilToInt(slots.Count / (float)backgroundRows.Length);
				var startIndex = i * slotsEachRow;
				var endIndex = startIndex + slotsEachRow;
				
				for(int j = startIndex; j < endIndex; j++)
				{
					if(!slots[j].IsEmpty())
					{
						maxShowedRow = i;
						backgroundRows[i].SetActive(true);
						continue;
					}
				}
			}

			pageSelector.SetPageCount(PageCount);
			base.ToggleVisibility();
		}

		void OnPageChanged(int page)
		{
			// For example, page 1 with 3 slots starts at package 3, and any slot past the end of
			// the list is cleared.
			var index = page * slots.Count;
			foreach(var slot in slots)
			{
				if (shopPackages.Count > index)
				{
					slot.ResetPosition();
					packBuilder.Build(shopPackages[index], slot.Element);
					slot.SetPackage(shopPackages[index]);
				}
				else
				{
					slot.Element.ClearShopPackage();
					slot.SetPackage(null);
				}

				index++;
			}
		}

		public void UpdateOrder()
		{
			// Puts the highest Priority first.
			shopPackages.Sort((x, y) => y.State.Priority.CompareTo(x.State.Priority));
			for (int i = 0; i < slots.Count; i++)
			{
				var slot = slots[i];
				var package = (i < shopPackages.Count) ? shopPackages[i] : null;
				SetupSlot(slot, package);
			}
			
			ToggleVisibility();
			Relayout(true);
		}
	}
}
