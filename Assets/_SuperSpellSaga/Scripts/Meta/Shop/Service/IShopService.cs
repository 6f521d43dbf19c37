using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Events;
using GameUtilities.Communication.Services.api;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop.Service
{
    /// <summary>
    /// The store the game sells its real-money packages through: the packages it offers, purchases
    /// and the shop events running.
    /// </summary>
    public interface IShopService : IService
    {
        /// <summary>
        /// Packages the store offers; filled once the store is initialized.
        /// </summary>
        List<IIAPPackage> AvailablePackages { get; }

        /// <summary>
        /// Packages shown before the store is initialized.
        /// </summary>
        List<IIAPPackage> PreviewPackages { get; }

        bool IsInitialized { get; }

        /// <summary>
        /// Name of the store, sent to the backend and to tracking.
        /// </summary>
        string StoreAsString { get; }

        IIAPPackage GetIAPPackage(string productId);

        void ReInit();

        void PurchaseProduct(string productId);

        void StartShopEvent(GalbezoEvent gameEvent);

        void EndShopEvent(GalbezoEvent gameEvent);
    }
}
