namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
    /// <summary>
    /// The shop section a package is listed in.
    /// </summary>
    public enum EShopPackageCategory
    {
        Normal,
        Free,
        AdReward,
        Specials,
        Spellbooks,
        Runes,
        SoftCurrency,
        HardCurrency
    }
}
