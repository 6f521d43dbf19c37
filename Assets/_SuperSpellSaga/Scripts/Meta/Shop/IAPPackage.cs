/*
 * Wraps an in-app purchase definition and builds a shop package around it. The package's type
 * context points back to this instance, so shop code can reach the product id from the package.
 * SetCost keeps the displayed price and the package cost in step.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using UnityEngine.Purchasing;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
  public class IAPPackage : IIAPPackage
  {
    private ShopPackage shopPackage;

    public ObscuredInt Id { get; }

    public string ProductId { get; }

    public IEnumerable<StoreProductIdPair> ProductIdOverrides { get; }

    public string DisplayCost { get; set; }

    public string TrackingPrice { get; set; }

    public string TrackingCurrency { get; set; }

    public ProductType ProductType { get; }

    public RewardDefinition OverridenReward { get; set; }

    public bool ShowPreview { get; }

    public IShopPackage ShopPackage => shopPackage;

    public IAPPackage( InAppPurchaseDefinition definition )
    {
      // Built before the properties below are set. The type context only keeps a reference and
      // reads Id when it is asked for.
      shopPackage =
        new ShopPackage( new IAPTypeContext( this ), definition.Cost, definition.Description,
                         definition.Context, new ShopPackageState() );

      Id = definition.Id;
      ProductId = definition.ProductId;
      // Copied into a new list, so later changes to the definition's collection don't reach this
      // package.
      ProductIdOverrides = new List<StoreProductIdPair>( definition.ProductIdOverrides );
      DisplayCost = definition.DisplayCost;
      TrackingPrice = definition.TrackingPrice;
      TrackingCurrency = definition.TrackingCurrency;
      ProductType = definition.ProductType;
      OverridenReward = definition.OverridenReward;
      ShowPreview = definition.ShowPreview;
    }

    public void SetCost( string displayCost )
    {
      // Assigning DisplayCost directly leaves the package cost unchanged, whereas this method
      // updates both.
      DisplayCost = displayCost;

      shopPackage.OverrideCost( ShopPackageCost.CreateIAP( displayCost ) );
    }
  }
}
