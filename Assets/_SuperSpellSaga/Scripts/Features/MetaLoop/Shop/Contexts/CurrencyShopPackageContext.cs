/*
 * Shop package context asset describing a currency offer through its currency definition, a bunch
 * size and an amount, and made as an asset rather than with new.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts
{
    [CreateAssetMenu(fileName = "ShopPackage", menuName = "SuperSpellSaga/Shop/Context/Currency Package")]
    public class CurrencyShopPackageContext : AShopPackageContext
    {
        public CurrencyDefinition Currency;
        public int BunchSize;
        public int Amount;

        private CurrencyShopPackageContext()
        {
        }
    }
}
