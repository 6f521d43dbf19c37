namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
    /// <summary>
    /// Whether a shop package can be bought right now.
    /// </summary>
    public enum EPackageState
    {
        Purchaseable,
        Locked,
        Cooldown,
        OutOfStock
    }
}
