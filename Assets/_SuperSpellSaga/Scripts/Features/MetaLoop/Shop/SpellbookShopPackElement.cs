/*
 * A shop pack tile whose buy action opens the spellbook details dialog, passing its ShopPackage in
 * a ShopSpellbookContext, rather than buying directly.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    public class SpellbookShopPackElement : ShopPackElement
    {
        protected override void Buy()
        {
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<ShopSpellbookDetailsDialog>(new ShopSpellbookContext() { ShopPackage = ShopPackage });
        }
    }
}
