/*
 * Keeps the shop packages of one category and binds them onto a fixed set of serialized pack
 * elements, each of which has a placement. AddPackage finds the element whose placement matches
 * the package's default placement and passes both to the builder that Setup stored, so Setup must
 * run before any package is added. RemovePackage clears an element only while that element still
 * shows the removed package. ReplacePackage swaps the package in place and rebinds its element,
 * and it also runs from a global replace signal that is subscribed on initialize and unsubscribed
 * on destroy. The category's visibility follows whether it holds any packages.
 */
using System;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using I2.Loc;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    public class ShopPackCategoryWidget : AWidget, IShopCategoryWidget
    {
        [SerializeField] public EShopPackageCategory category;
        [SerializeField] protected RectTransform categoryAnchor;

        [SerializeField] protected List<ShopPackElement> availableUIPacks;

        [SerializeField] protected UILayouter layouter;

        [SerializeField] private CanvasGroup canvasGroup;

        /// <summary>
        /// Packages held by this category, kept in the order they were added; ReplacePackage reuses
        /// the old package's index, so the order is kept.
        /// </summary>
        protected List<IShopPackage> shopPackages = new List<IShopPackage>();
        protected ShopPackElementBuilder packBuilder { get; private set; }
        public CanvasGroup CanvasGroup => canvasGroup;
        public RectTransform CategoryAnchor => categoryAnchor;
        public int PackageCount => shopPackages.Count;

        public List<IShopPackage> GetPackages()
        {
            return shopPackages;
        }

        public virtual void ToggleVisibility()
        {
            // Hides the whole category once it holds no packages, for example after the last
            // RemovePackage.
            gameObject.SetActive(PackageCount > 0);
        }

        public List<ShopPackElement> GetWidgets()
        {
            return availableUIPacks;
        }

        public RectTransform GetPackageTransform(IShopPackage package)
        {
            // Interface operands compare by reference, so only the exact bound instance matches;
            // null means no element shows the package.
            foreach (ShopPackElement packElement in availableUIPacks)
            {
                if (packElement.ShopPackage == package)
                {
                    return packElement.transform as RectTransform;
                }
            }

            return null;
        }

        public RectTransform GetPackageTransform(Predicate<ShopPackElement> predicate)
        {
            // List.Find returns null when nothing matches, which is why the null check is needed
            // before reading the transform.
            ShopPackElement packElement = availableUIPacks.Find(predicate);
            return packElement != null ? packElement.transform as RectTransform : null;
        }

        public RectTransform GetFirstPackageTransform(EShopPackageCategory packageCategory)
        {
            foreach (ShopPackElement packElement in availableUIPacks)
            {
                // Elements with no bound package are skipped, so an empty slot never matches a
                // category.
                if (packElement.ShopPackage != null && packElement.ShopPackage.Description.Category == packageCategory)
                {
                    return packElement.rectTransform();
                }
            }

            return null;
        }

        public virtual void AddPackage(IShopPackage shopPackage)
        {
            // A duplicate add leaves the list unchanged, but the element below is still rebuilt.
            if (shopPackages.Contains(shopPackage) == false)
            {
                shopPackages.Add(shopPackage);
            }

            // Only the first element with that placement is used; if none has it, the package is
            // tracked and counted but not displayed.
            ShopPackElement shopPackElement = GetShopPackElement(shopPackage.Description.DefaultShopPlacement);
            if (shopPackElement != null)
            {
                // packBuilder is assigned only in Setup.
                packBuilder.Build(shopPackage, shopPackElement);
            }
        }

        public virtual void RemovePackage(IShopPackage shopPackage)
        {
            if (shopPackages.Remove(shopPackage))
            {
                // This searches the elements rather than the list, so it still finds the bound
                // element after the package has been removed from the list.
                ShopPackElement shopPackElement = GetShopPackElement(shopPackage);
                if (shopPackElement != null && shopPackElement.ShopPackage == shopPackage)
                {
                    shopPackElement.ClearShopPackage();
                }
            }
        }

        public void ReplacePackage(IShopPackage oldPackage, IShopPackage newPackage)
        {
            // An old package that this category does not hold is ignored, so a signal meant for
            // another category leaves this one unchanged.
            int index = shopPackages.IndexOf(oldPackage);
            if (index >= 0)
            {
                // The element is looked up by the old package before the list entry changes, then
                // rebound to the new package.
                ShopPackElement element = GetShopPackElement(oldPackage);
                shopPackages[index] = newPackage;
                if (element != null)
                {
                    element.SetShopPackage(newPackage);
                }
            }
        }

        public virtual void Setup(ShopPackElementBuilder builder)
        {
            packBuilder = builder;
        }

        public ShopPackElement GetShopPackElement(IShopPackage shopPackage)
        {
            foreach (ShopPackElement packElement in availableUIPacks)
            {
                if (packElement.ShopPackage == shopPackage)
                {
                    return packElement;
                }
            }

            return null;
        }

        public ShopPackElement GetShopPackElement(EShopPlacement placement)
        {
            foreach (ShopPackElement packElement in availableUIPacks)
            {
                if (packElement.ShopPlacement == placement)
                {
                    return packElement;
                }
            }

            return null;
        }

        public virtual void Relayout(bool includeChildren = false)
        {
            // Inactive categories skip layout entirely, so call Relayout again after the category
            // becomes active.
            if (gameObject.activeSelf == false)
            {
                return;
            }

            if (layouter != null)
            {
                layouter.RebuildLayout(true);
            }

            if (includeChildren)
            {
                // Child elements are laid out only on request, and only after the container's own
                // rebuild.
                foreach (ShopPackElement packElement in availableUIPacks)
                {
                    packElement.Relayout(packElement.RectTransform);
                }
            }
        }
        
        public void SetActive(bool enabled)
        {
            gameObject.SetActive(enabled);
        }

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            // Subscribes ReplacePackage to the global signal; DestroyWidget removes the same
            // handler, so the two calls must stay matched.
            GlobalContext.GetSignal<ReplaceShopPackageSignal>().AddListener(ReplacePackage);
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();

            GlobalContext.GetSignal<ReplaceShopPackageSignal>().RemoveListener(ReplacePackage);
        }
    }
}
