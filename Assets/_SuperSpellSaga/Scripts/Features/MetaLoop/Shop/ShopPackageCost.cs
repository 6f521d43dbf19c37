/*
 * Immutable price of a shop package that pairs a payment type with either a currency amount or a
 * store price string, and turns it into display text.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    [Serializable]
    public class ShopPackageCost
    {
        /// <summary>
        /// These are shared instances; no member changes fields after construction, so one object
        /// can serve every caller.
        /// </summary>
        public static readonly ShopPackageCost Free = new ShopPackageCost {amount = 0, iapCost = string.Empty, paymentType = EShopPaymentType.Free};
        public static readonly ShopPackageCost Ad = new ShopPackageCost {amount = 0, iapCost = string.Empty, paymentType = EShopPaymentType.Ad};

        [SerializeField] private EShopPaymentType paymentType;

        /// <summary>
        /// Lets Unity read values stored under the field name Amount.
        /// </summary>
        [SerializeField] [FormerlySerializedAs("Amount")]
        private int amount;

        [SerializeField] private string iapCost;

        public EShopPaymentType PaymentType => paymentType;
        public int Amount => amount;
        public string IapCost => iapCost;

        /// <summary>
        /// Private, so instances come only from the statics, the factories and Unity's serializer.
        /// </summary>
        private ShopPackageCost()
        {
        }

        public bool UsesIngameCurrency()
        {
            return paymentType == EShopPaymentType.SoftCurrency || paymentType == EShopPaymentType.HardCurrency;
        }

        public ILocalizedText GetCostText()
        {
            if (paymentType == EShopPaymentType.Free)
            {
                return new LocalizedText("label_shop_price_free");
            }

            if (paymentType == EShopPaymentType.Ad)
            {
                return new LocalizedText("label_shop_ads_watch");
            }

            if (paymentType == EShopPaymentType.IAP)
            {
                // The store price string is shown verbatim, not looked up.
                return new FixedLocalizedText(iapCost);
            }

            // Every type not handled above, such as SoftCurrency or HardCurrency, shows the
            // number: Create(SoftCurrency, 250) displays 250.
            return new LocalizedNumber(amount, false);
        }

        public static ShopPackageCost CreateIAP(string cost)
        {
            return new ShopPackageCost {paymentType = EShopPaymentType.IAP, amount = 0, iapCost = cost};
        }

        public static ShopPackageCost Create(EShopPaymentType type, int amount)
        {
            return new ShopPackageCost {paymentType = type, amount = amount, iapCost = string.Empty};
        }
    }
}
