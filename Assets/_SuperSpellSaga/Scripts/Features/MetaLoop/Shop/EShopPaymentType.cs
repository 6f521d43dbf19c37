/*
 * How a shop package is paid for: free, soft or hard currency, in-app purchase or ad.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    public enum EShopPaymentType
    {
        Free,

        SoftCurrency,

        HardCurrency,

        IAP,

        Ad,
    }
}
