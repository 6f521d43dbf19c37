/*
 * Shows a currency package's amount and icon. The amount text is built from the package
 * description's Description entry, and the sprite is the context currency's icon for the context's
 * bunch size; calling SetPackage again replaces both.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 649

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets
{
    public class CurrencyPackageDetailsWidget : AWidget
    {
        [SerializeField] private Image icon;
        [SerializeField] private LocalizedTextComponent amountTxt;

        public void SetPackage(IShopPackage package, CurrencyShopPackageContext context)
        {
            var desc = package.Description.Description;

            amountTxt.SetText(desc.Create());

            icon.sprite = context.Currency.GetBunchSizeIcon(context.BunchSize);
        }
    }
}
