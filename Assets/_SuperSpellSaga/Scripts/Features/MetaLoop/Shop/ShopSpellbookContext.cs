/*
 * Carries the package to show in the spellbook details dialog and whether it may be bought there.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    /// <summary>
    /// Context for the <see cref="ShopSpellbookDetailsDialog" />.
    /// </summary>
    public class ShopSpellbookContext : IDialogContext
    {
        public IShopPackage ShopPackage { get; set; }
        /// <summary>
        /// Defaults to true; the dialog shows its buy button only while this is set.
        /// </summary>
        public bool AllowBuying = true;
    }
}
