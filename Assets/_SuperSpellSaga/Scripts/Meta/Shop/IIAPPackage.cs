using CodeStage.AntiCheat.ObscuredTypes;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
    /// <summary>
    /// A real-money package, sold in the store under its product id and shown in the shop as a
    /// shop package.
    /// </summary>
    public interface IIAPPackage
    {
        ObscuredInt Id { get; }

        string ProductId { get; }

        string DisplayCost { get; }

        string TrackingPrice { get; set; }

        string TrackingCurrency { get; set; }

        RewardDefinition OverridenReward { get; set; }

        bool ShowPreview { get; }

        IShopPackage ShopPackage { get; }

        /// <summary>
        /// Replaces the configured display cost with the store's price string.
        /// </summary>
        void SetCost(string displayCost);
    }
}
