/*
 * A shop list row set up from one of two package kinds. Soft-currency packages show an integer
 * cost button that dispatches a buy signal. In-app purchases show a string price button that asks
 * IShopService to purchase the product id. Each setter hides the button the other one uses, so one
 * row serves one kind at a time.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.Source.Prefabed;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Service;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    public class ShopListElement : AWidget
    {
        [SerializeField]
        private Image icon = null;

        [PrefabLink]
        [SerializeField]
        private LabelWithCurrencyButton buyButton = null;

        [PrefabLink]
        [SerializeField]
        private LabelButton buyButtonString = null;

        [SerializeField]
        private LocalizedTextComponent nameTextLoca = null;

        private IShopPackage shopPackage;

        public void SetShopPackage(ShopPackageDefinition shopPackage)
        {
            this.shopPackage = shopPackage;

            icon.sprite = shopPackage.Icon;
            nameTextLoca.SetKey(shopPackage.LocaName);
            buyButton.SetAmount(shopPackage.CostAsInt);
            // AddListener runs on every call, so each call adds one more OnBuyPackage handler to
            // the button.
            buyButton.AddListener(OnBuyPackage);
            buyButtonString.gameObject.SetActive(false);
        }

        public void SetShopPackage(InAppPurchaseDefinition shopPackage)
        {
            this.shopPackage = shopPackage;

            icon.sprite = shopPackage.Icon;
            nameTextLoca.SetKey(shopPackage.LocaName);
            // The store price is shown as a plain string, unlike the integer cost used for
            // currency packages.
            buyButtonString.SetLabel(shopPackage.Cost);
            buyButtonString.AddListener(OnBuyStorePackage);
            buyButton.gameObject.SetActive(false);
        }

        private void OnBuyPackage()
        {
            GlobalContext.GetSignal<BuyShopPackageSignal>().Dispatch(shopPackage);
        }

        private void OnBuyStorePackage()
        {
            // The cast is null unless the row was set up with an InAppPurchaseDefinition, and only
            // that setter wires this handler.
            GlobalContext.GetService<IShopService>().PurchaseProduct((shopPackage as InAppPurchaseDefinition).ProductId);
        }
    }
}
