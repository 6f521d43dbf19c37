/*
 * Holds the shop state shared by concrete store services: the IAP package list, the subset flagged
 * for preview, and the active special-offer events. Subclasses fill AvailablePackages, call
 * SetupPreviewPackages and implement purchasing. Special offers enter and leave the active list
 * through StartShopEvent and EndShopEvent, which also broadcast start and end signals. The
 * constructor subscribes to ReceivedBoughtShopPackageSignal, so a delivered purchase that matches
 * an active offer dispatches PurchasedPromotionSignal and, when the package's purchase count reads
 * zero, asks EventService to end that offer.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Events;
using Assets._SuperSpellSaga.Scripts.Features.Events.ReplaceOffer;
using Assets._SuperSpellSaga.Scripts.Features.Events.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop.Service
{
    /// <summary>
    /// Abstract base for the shop service implementations
    /// </summary>
    public abstract class AShopService : IShopService
    {
        public List<IIAPPackage> AvailablePackages { get; protected set; }
        public List<IIAPPackage> PreviewPackages { get; protected set; }
        public List<GalbezoEvent> ActiveShopEvents { get; private set; }
        public bool IsInitialized { get; protected set; }

        /// <summary>
        /// Registers the purchase listener on construction, so every instance reacts to
        /// ReceivedBoughtShopPackageSignal.
        /// </summary>
        protected AShopService()
        {
            AvailablePackages = new List<IIAPPackage>();
            PreviewPackages = new List<IIAPPackage>();
            ActiveShopEvents = new List<GalbezoEvent>();
            GlobalContext.GetSignal<ReceivedBoughtShopPackageSignal>().AddListener(OnReceivedBoughtShopPackage);
        }

        public IIAPPackage GetIAPPackage(string productId)
        {
            // Linear search that returns the first package with a matching ProductId, or null when
            // none matches.
            return AvailablePackages.Find(package => package.ProductId == productId);
        }

        public abstract string StoreAsString { get; }
        public abstract void ReInit();
        public abstract void PurchaseProduct(string productId);

        /// <summary>
        /// Only SpecialOffer events are tracked and announced; SeasonEvent and ReplaceOfferEvent
        /// are accepted but ignored, and any other type throws ArgumentOutOfRangeException.
        /// </summary>
        public void StartShopEvent(GalbezoEvent gameEvent)
        {
            switch (gameEvent.EventType)
            {
                case EEventTypes.SpecialOffer:
                    // No duplicate check: starting the same event twice keeps two entries.
                    ActiveShopEvents.Add(gameEvent);
                    GlobalContext.GetSignal<GalbezoEventStartedSignal>().Dispatch(gameEvent);
                    break;
                case EEventTypes.SeasonEvent:
                case EEventTypes.ReplaceOfferEvent:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void EndShopEvent(GalbezoEvent gameEvent)
        {
            switch (gameEvent.EventType)
            {
                case EEventTypes.SpecialOffer:
                    // Remove drops only the first equal entry, and the ended signal is dispatched
                    // even if the event was not in the list.
                    ActiveShopEvents.Remove(gameEvent);
                    GlobalContext.GetSignal<GalbezoEventEndedSignal>().Dispatch(gameEvent);
                    break;
                case EEventTypes.SeasonEvent:
                case EEventTypes.ReplaceOfferEvent:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Matches by TypeContext.Id string rather than by reference, so the first active
        /// SpecialOfferEvent whose package shares the Id wins; returns null when none does.
        /// </summary>
        public SpecialOfferEvent GetShopEvent(IShopPackage shopPackage)
        {
            foreach (GalbezoEvent e in ActiveShopEvents)
            {
                if (e is SpecialOfferEvent specialOffer &&
                    string.Equals(specialOffer.ShopPackage.TypeContext.Id, shopPackage.TypeContext.Id))
                {
                    return specialOffer;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the matching offer's EventId, or null when no offer is active for the package;
        /// the editor service passes it to the backend purchase request.
        /// </summary>
        public string GetOfferCode(IShopPackage shopPackage)
        {
            SpecialOfferEvent gameEvent = GetShopEvent(shopPackage);
            if (gameEvent != null)
            {
                return gameEvent.EventId;
            }

            return null;
        }

        /// <summary>
        /// Appends to PreviewPackages without clearing it first, so a second call adds the flagged
        /// packages again.
        /// </summary>
        protected void SetupPreviewPackages(List<IIAPPackage> allPackages)
        {
            foreach (IIAPPackage package in allPackages)
            {
                if (package.ShowPreview)
                {
                    PreviewPackages.Add(package);
                }
            }
        }
        
        /// <summary>
        /// Handler for ReceivedBoughtShopPackageSignal; the Reward argument is not used.
        /// </summary>
        private void OnReceivedBoughtShopPackage(IShopPackage shopPackage, Reward reward)
        {
            SpecialOfferEvent gameEvent = GetShopEvent(shopPackage);
            if (gameEvent != null)
            {
                GlobalContext.GetSignal<PurchasedPromotionSignal>().Dispatch(gameEvent);
                // Reads the package's PurchaseCount after the purchase: zero ends the offer
                // through EventService, any other value leaves it active.
                if (shopPackage.State.PurchaseCount.Value == 0)
                {
                    GlobalContext.GetService<EventService>().EndEvent(gameEvent);
                }
            }
        }
    }
}
