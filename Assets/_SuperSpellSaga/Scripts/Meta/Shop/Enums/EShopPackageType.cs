namespace Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums
{
    /// <summary>
    /// What kind of offer a shop package is.
    /// </summary>
    public enum EShopPackageType
    {
        Package,
        IAP,
        AdOffer,
        IdleReward,
        KeyPack,
        Promo
    }
}
