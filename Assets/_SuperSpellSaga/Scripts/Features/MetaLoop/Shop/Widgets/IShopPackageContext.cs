namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets
{
    /// <summary>
    /// What a shop package holds (currency, area pack, spellbook, ...); the shop picks the item
    /// visuals by the context's type.
    /// </summary>
    public interface IShopPackageContext
    {
    }
}
