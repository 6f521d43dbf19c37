/*
 * Shows a single area-pack offer in the shop. It accepts only packages whose context is an
 * AreaPackShopPackageContext and holds at most one of them, then instantiates the pack prefab
 * carried by that context under packContainer. Adding a package runs UpdateData, which rebuilds
 * the pack widget, flags the parent CanvasSorter to re-sort, and shows or hides the whole widget
 * depending on whether a package is held. The buy button dispatches BuyShopPackageSignal for the
 * held package. The tooltip button turns the pack's reward into a special spellbook context for
 * the shared SpellbookInfoWidget.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.Sorting;
using Galbezo.Scripts.Logger;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityUtilities.Extensions.Runtime.UI;
using Object = UnityEngine.Object;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    public sealed class AreaPackCategoryWidget : ShopPackCategoryWidget
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AreaPackCategoryWidget));

        [SerializeField]
        private Button button;

        [SerializeField]
        private Transform packContainer;

        [SerializeField]
        private SpellbookInfoWidget tooltip;

        [SerializeField]
        private BaseButton tooltipBtn;

        [SerializeField]
        private string areaPackResourcePath = @"Prefabs\UI\Shop\ShopAreapack_";

        private AreaPackWidget areaPackWidget;

        /// <summary>
        /// The first entry of the inherited shopPackages list, or null while that list is empty;
        /// AddPackage keeps the list at one entry at most.
        /// </summary>
        public IShopPackage ShopPackage
        {
            get
            {
                if (this.shopPackages.Count > 0)
                {
                    return this.shopPackages[0];
                }

                return null;
            }
        }

        [SerializeField]
        private EShopPlacement shopPlacement;

        /// <summary>
        /// Null packages and packages with any other context type are ignored and leave the current
        /// package in place. Otherwise the new package overwrites slot 0, or fills it when the list
        /// is empty, so the widget never holds more than one.
        /// </summary>
        public override void AddPackage(IShopPackage shopPackage)
        {
            if (shopPackage?.Context as AreaPackShopPackageContext == null)
            {
                return;
            }

            if (this.shopPackages.Count > 0)
            {
                this.shopPackages[0] = shopPackage;
            }
            else
            {
                this.shopPackages.Add(shopPackage);
            }

            this.UpdateData();
        }

        /// <summary>
        /// Deactivates the whole GameObject when no package is held; the tooltip is hidden either
        /// way.
        /// </summary>
        public override void ToggleVisibility()
        {
            this.gameObject.SetActive(this.ShopPackage != null);
            tooltip.Hide();
        }

        private void UpdateData()
        {
            // The previous pack widget is destroyed before a new one is built, so repeated
            // AddPackage calls do not stack instances. Unity's Destroy only takes effect at the
            // end of the frame.
            if (this.areaPackWidget != null)
            {
                Object.Destroy(this.areaPackWidget.gameObject);
            }

            AreaPackWidget prefab = null;

            if ((this.ShopPackage.Context is AreaPackShopPackageContext cx))
                prefab = cx.AreaPackAsset;
            
            // With no prefab the method stops here. The old widget has already been destroyed, and
            // visibility is not re-evaluated.
            if (prefab == null)
            {
                LOGGER.LogError("AreaPackPrefab of {0} has no AreaPackWidget component!", () => ShopPackage.Description.Name.Create().Localize());
                return;
            }

            // Parented without keeping its world position, then pinned to the container's anchor
            // point.
            this.areaPackWidget = Object.Instantiate(prefab, this.packContainer, false);
            this.areaPackWidget.rectTransform().anchoredPosition = Vector3.zero;
            this.areaPackWidget.SetShopPackage(this.ShopPackage);

            // The sorter found up the hierarchy is flagged dirty, so it recomputes sorting with
            // the new pack widget in place.
            CanvasSorter sorter = this.GetComponentInParent<CanvasSorter>();
            if (sorter)
            {
                Debug.Log("AreaPackCategory informed Canvas sorter!");
                sorter.MarkSortingAsDirty();
            }
            else
            {
                Debug.LogError("NO CANVAS SORTER!");
            }
            
            ToggleVisibility();
        }

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            this.button.onClick.AddListener(Buy);
            tooltipBtn.AddListener(OnShowTooltip);
        }

        private void Buy()
        {
            if (this.ShopPackage != null)
            {
                GlobalContext.GetSignal<BuyShopPackageSignal>().Dispatch(this.ShopPackage);
            }
        }

        /// <summary>
        /// Needs a held package with an area-pack context. Its reward is wrapped as a Special
        /// spellbook context so the spellbook tooltip can display it, and this widget is passed to
        /// the tooltip's Toggle.
        /// </summary>
        private void OnShowTooltip() {
            RewardDefinition reward = this.ShopPackage.GetContext<AreaPackShopPackageContext>().Reward;
            SpellbookShopPackageContext spellbookContext = 
                SpellbookShopPackageContext.FromRewardDefinition(ESpellbookType.Special, reward, false);

            tooltip.Configure(spellbookContext);
            tooltip.Toggle(this);
        }
    }
}
