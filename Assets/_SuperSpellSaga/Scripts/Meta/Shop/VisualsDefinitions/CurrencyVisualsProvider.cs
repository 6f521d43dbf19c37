/*
 * Fills a shop pack element for currency packages with the icon the currency returns for the
 * package's bunch size; other context types are ignored.
 */
using System;

using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Object = System.Object;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop.VisualsDefinitions
{
    public class CurrencyVisualsProvider : IShopPackVisualsProvider
    {
        public void Setup(IShopPackageContext context, ShopPackElement element)
        {
            if (context is CurrencyShopPackageContext packageContext)
            {
                ShopPackItemWidgetContext widget = new(packageContext.Currency.GetBunchSizeIcon(packageContext.BunchSize));
                element.Item.Setup(widget);
            }
        }
    }
}
