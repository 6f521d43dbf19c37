namespace Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums
{
    /// <summary>
    /// Where in the shop a package is placed.
    /// </summary>
    public enum EShopPlacement
    {
        Other,
        SpecialOffer,
        AdOffer
    }
}
