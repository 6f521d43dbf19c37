using Assets._SuperSpellSaga.Scripts.Meta.Ads;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
  /// <summary>
  /// Type context for the free packages paid by watching an ad. Its Id is the offer's index as
  /// text, so the offer in slot 2 gives "2".
  /// </summary>
  public class AdOfferTypeContext : IShopPackageTypeContext
  {
    public EShopPackageType Type => EShopPackageType.AdOffer;
    public string Id => Offer.OfferIndex.ToString();
    public AdOffer Offer { get; }

    public AdOfferTypeContext( AdOffer offer ) { Offer = offer; }
  }
}
