/*
 * Type context for real-money packages. Type is always IAP, and Id is the package id as text.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
  public class IAPTypeContext : IShopPackageTypeContext
  {
    public EShopPackageType Type => EShopPackageType.IAP;
    public string Id => Package.Id.ToString();
    public IIAPPackage Package { get; }

    public IAPTypeContext( IIAPPackage package ) { Package = package; }
  }
}
