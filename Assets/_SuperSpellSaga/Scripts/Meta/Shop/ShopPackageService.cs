/*
 * Gathers every package the shop shows into one service: the key and idle-reward packages,
 * packages listed by the current area definition, IAP packages filtered from IShopService,
 * special-offer events, and ad offers built from the user's storage. Nothing is built until
 * UserLoadedSignal calls Initialize. After that, area changes, IAP loads, user updates,
 * feature-status changes and event start or end signals rebuild or adjust the lists. Each rebuild
 * disposes the old package states before dropping them so their timer and observable handlers
 * detach. Changes end with UpdateShopPackagesSignal so listeners can re-read GetShopPackages.
 */
namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
    using System;
    using System.Collections.Generic;
    using _SuperSpellSaga.Scripts.Features.Core.Services;
    using _SuperSpellSaga.Scripts.Features.Events;
    using _SuperSpellSaga.Scripts.Features.Events.ReplaceOffer;
    using _SuperSpellSaga.Scripts.Features.Events.Signals;
    using _SuperSpellSaga.Scripts.Features.FeatureUnlock;
    using _SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
    using _SuperSpellSaga.Scripts.Features.FeatureUnlock.Signals;
    using _SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
    using _SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
    using _SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
    using _SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
    using _SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
    using _SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
    using _SuperSpellSaga.Scripts.Features.Observable;
    using Features.SpellSystem.EffectSystem.VOs;
    using GameUtilities.Communication.api;
    using GameUtilities.Communication.Registries.impl;
    using GameUtilities.Communication.Services.api;
    using _SuperSpellSaga.Scripts.Meta.Ads;
    using _SuperSpellSaga.Scripts.Meta.Definitions;
    using _SuperSpellSaga.Scripts.Meta.Shop;
    using _SuperSpellSaga.Scripts.Meta.Shop.Enums;
    using _SuperSpellSaga.Scripts.Meta.Shop.Service;
    using _SuperSpellSaga.Scripts.Meta.Shop.Signals;
    using Galbezo.Scripts.Logger;
    using UnityUtilities.Extensions;

    public class ShopPackageService : IService, IDisposable
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ShopPackageService));

        private readonly List<SpecialOfferEvent> dynamicPackages;
        private readonly List<IShopPackage> areaPackages;

        /// <summary>
        /// Public, but UpdateAdOffers clears and refills it on every storage update, so references
        /// to its items go stale after a rebuild.
        /// </summary>
        public readonly List<IShopPackage> AdOffers;
        private readonly List<IIAPPackage> iapPackages;
        private IShopPackage keyPackage;
        private IShopPackage idleRewardPackage;

        /// <summary>
        /// Id of the area whose packages are currently built; UpdateAreaPackages compares against
        /// it to skip rebuilding for the same area.
        /// </summary>
        private int currentAreaId;
        private TimerHandle updateTimer;

        public ShopPackageService()
        {
            dynamicPackages = new List<SpecialOfferEvent>();
            AdOffers = new List<IShopPackage>();
            areaPackages = new List<IShopPackage>();
            iapPackages = new List<IIAPPackage>();

            // Initialize runs once per load and also removes itself, so a later UserLoadedSignal
            // does not rebuild or re-subscribe.
            GlobalContext.GetSignal<UserLoadedSignal>().AddListenerOnce(Initialize);
            GlobalContext.GetSignal<UserUpdatedSignal>().AddListener(OnUserUpdated);
            GlobalContext.GetSignal<LoadedIAPPackages>().AddListener(OnIapPackagesLoaded);
            GlobalContext.GetSignal<GalbezoEventStartedSignal>().AddListener(OnEventStart);
            GlobalContext.GetSignal<GalbezoEventEndedSignal>().AddListener(OnEventEnd);
        }

        public IShopPackage GetKeyPackage()
        {
            return keyPackage;
        }

        public IShopPackage GetIdleRewardPackage()
        {
            return idleRewardPackage;
        }

        /// <summary>
        /// Yields in a fixed order: key, idle reward, area, IAP, special offers, then ad offers.
        /// Before Initialize, the first two entries are null.
        /// </summary>
        public IEnumerable<IShopPackage> GetShopPackages()
        {
            yield return keyPackage;
            yield return idleRewardPackage;

            foreach (var package in areaPackages)
            {
                yield return package;
            }

            foreach (var package in iapPackages)
            {
                yield return package.ShopPackage;
            }

            foreach (var package in dynamicPackages)
            {
                yield return package.ShopPackage;
            }

            foreach (var offer in AdOffers)
            {
                yield return offer;
            }
        }

        /// <summary>
        /// int.MaxValue works as "no limit", so every out-of-stock special offer is pruned. The
        /// signal is sent, and true returned, only if at least one was removed.
        /// </summary>
        public bool RemoveExpiredOffers()
        {
            if (RemoveExpiredOffers(int.MaxValue) > 0)
            {
                SendUpdateSignal();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies each event's Priority into its package state and reports whether any changed. It
        /// sends no signal; the caller decides whether to re-sort.
        /// </summary>
        public bool UpdateDynamicPackageOrder()
        {
            var needsUpdate = false;
            foreach (var offer in dynamicPackages)
            {
                if (offer.ShopPackage.State.Priority != offer.Priority)
                {
                    offer.ShopPackage.State.Priority = offer.Priority;
                    needsUpdate = true;
                }
            }

            return needsUpdate;
        }

        private void ClearTimer()
        {
            if (updateTimer != null)
            {
                GlobalContext.GetService<TimerService>().RemoveTimer(updateTimer);
                updateTimer = null;
            }
        }

        /// <summary>
        /// Area packages must exist before the feature listener below is added, because
        /// OnFeatureStatusChanged dereferences keyPackage and idleRewardPackage without null
        /// checks.
        /// </summary>
        private void Initialize(User user)
        {
            GlobalContext.GetSignal<UserLoadedSignal>().RemoveListener(Initialize);

            var area =
                GlobalContext.GetService<MapProgressService>().GetAreaDefinition(user.AreaDefinitionId.Value);

            UpdateAreaPackages(area);
            UpdateIapPackages(area);
            UpdateAdOffers();

            // Subscriptions start only after the first build; from then on, area and ad-offer
            // changes rebuild their lists.
            user.AreaDefinitionId.Subscribe(OnAreaChanged);
            user.AdOffers.OnUpdated += UpdateAdOffers;

            GlobalContext.GetSignal<FeatureStatusChangedSignal>().AddListener(OnFeatureStatusChanged);

            SendUpdateSignal();
        }

        /// <summary>
        /// Undoes every listener and subscription made in the constructor and Initialize, then
        /// disposes the states of the packages this service built or holds.
        /// </summary>
        public void Dispose()
        {
            GlobalContext.GetSignal<UserUpdatedSignal>().RemoveListener(OnUserUpdated);
            GlobalContext.GetSignal<LoadedIAPPackages>().RemoveListener(OnIapPackagesLoaded);
            GlobalContext.GetSignal<GalbezoEventStartedSignal>().RemoveListener(OnEventStart);
            GlobalContext.GetSignal<GalbezoEventEndedSignal>().RemoveListener(OnEventEnd);
            GlobalContext.GetSignal<FeatureStatusChangedSignal>().RemoveListener(OnFeatureStatusChanged);

            GlobalContext.GetSignal<UserLoadedSignal>().RemoveListener(Initialize);
            ClearTimer();

            // The user may not exist if the service is disposed before UserLoadedSignal fired, in
            // which case Initialize never subscribed.
            var user = GlobalContext.GetModel<IGameState>().User;
            if (user != null)
            {
                user.AreaDefinitionId.Unsubscribe(OnAreaChanged);
                user.AdOffers.OnUpdated -= UpdateAdOffers;
            }

            foreach (var iapPackage in iapPackages)
            {
                iapPackage.ShopPackage.State.Dispose();
            }

            iapPackages.Clear();

            ClearPackageList(AdOffers);
            ClearPackageList(areaPackages);

            keyPackage?.State.Dispose();
            idleRewardPackage?.State.Dispose();
        }

        /// <summary>
        /// This relies on keyPackage already being built. For example, 12.5 seconds left gives a
        /// count of 0, so the package shows Cooldown while the shared timer runs.
        /// </summary>
        private void OnUserUpdated(User user)
        {
            keyPackage.State.PurchaseCount.Value = user.HeroKeyPackageCooldown.SecondsLeft > 0f ? 0 : 1;
        }

        /// <summary>
        /// Ignores the old and new ids and reads the current area from MapProgressService instead.
        /// </summary>
        private void OnAreaChanged(int old, int now)
        {
            var area = GlobalContext.GetService<MapProgressService>().GetCurrentArea();
            UpdateAreaPackages(area);
            UpdateIapPackages(area);
            SendUpdateSignal();
        }

        private void OnIapPackagesLoaded(List<IIAPPackage> packages)
        {
            var area = GlobalContext.GetService<MapProgressService>().GetCurrentArea();
            UpdateIapPackages(area);
            SendUpdateSignal();
        }

        /// <summary>
        /// A repeat of the same area id returns early, so only a real change disposes and recreates
        /// the key, idle-reward and area packages.
        /// </summary>
        private void UpdateAreaPackages(AreaDefinition area)
        {
            if ((int) area.Id == currentAreaId)
            {
                return;
            }

            currentAreaId = (int) area.Id;
            var user = GlobalContext.GetModel<IGameState>().User;
            ClearPackageList(areaPackages);

            keyPackage?.State.Dispose();
            idleRewardPackage?.State.Dispose();

            // The key package uses the user's own HeroKeyPackageCooldown as its cooldown timer.
            // Its state therefore listens to that timer until disposed, which is why the previous
            // states are disposed above.
            keyPackage = CreateShopPackage(area.FreeHeroKeysPackage,
                new ShopPackageState(
                    cooldownTimer: user.HeroKeyPackageCooldown
                )
            );
            keyPackage.State.IsLocked.Value = GlobalContext.GetService<FeatureService>()
                .HasStatus(EFeatures.SHOP_KEY_PACK, EFeatureStatus.LOCKED);
            // Uses the same rule as OnUserUpdated: a running hero-key cooldown means zero stock,
            // otherwise one.
            keyPackage.State.PurchaseCount.Value = user.HeroKeyPackageCooldown.SecondsLeft > 0f ? 0 : 1;

            // The purchase count is the idle-reward storage's own stack-count observable. Stack
            // changes flow straight into the package, and a stack of 0 reports Cooldown or
            // OutOfStock.
            idleRewardPackage = CreateShopPackage(area.IdleRewardPackage,
                new ShopPackageState(
                    purchaseCount: user.IdleRewardStorage.CurrentStackCount,
                    cooldownTimer: user.IdleRewardStorage.Cooldown
                )
            );
            idleRewardPackage.State.IsLocked.Value = GlobalContext.GetService<FeatureService>()
                .HasStatus(EFeatures.SHOP_IDLE_REWARD, EFeatureStatus.LOCKED);


            foreach (var definition in area.ShopPackages)
            {
                var shopPackage = CreateShopPackage(definition);
                areaPackages.Add(shopPackage);
            }
        }

        private void ClearPackageList(List<IShopPackage> list)
        {
            foreach (var shopPackage in list)
            {
                shopPackage.State.Dispose();
            }

            list.Clear();
        }

        /// <summary>
        /// Rebuilds from scratch on each call, keeping only packages whose id appears in the area
        /// definition.
        /// </summary>
        private void UpdateIapPackages(AreaDefinition area)
        {
            foreach (var iapPackage in iapPackages)
            {
                iapPackage.ShopPackage.State.Dispose();
            }

            iapPackages.Clear();

            var service = GlobalContext.GetService<IShopService>();

            // Until the shop service is initialized, preview packages stand in for the available
            // ones.
            var unityIapPackages = service.IsInitialized ? service.AvailablePackages : service.PreviewPackages;

            var user = GlobalContext.GetModel<IGameState>().User;

            foreach (var definition in area.IAPPackages)
            {
                var iapPackage = unityIapPackages.Find(inList => (int) inList.Id == (int) definition.Id);
                if (iapPackage != null)
                {
                    // A non-consumable product the user already bought is skipped. For example,
                    // definition id 5 is excluded once 5 is in BoughtNonConsumableProducts, while
                    // consumables always stay.
                    if (!(definition.ProductType == UnityEngine.Purchasing.ProductType.NonConsumable &&
                          user.BoughtNonConsumableProducts.Contains((int) definition.Id)))
                    {
                        iapPackages.Add(iapPackage);
                    }
                }
            }
        }

        /// <summary>
        /// With no state passed in, the package gets a default state: unlocked with a count of -1,
        /// so it reports Purchaseable.
        /// </summary>
        private IShopPackage CreateShopPackage(ShopPackageDefinition definition, ShopPackageState state = null)
        {
            return new ShopPackage(
                new IdTypeContext(definition.Type, (int) definition.Id),
                definition.Cost,
                definition.Description,
                definition.Context,
                state ?? new ShopPackageState()
            );
        }

        /// <summary>
        /// Maps each shop feature to the lock flag of its packages; status changes for other
        /// features are ignored.
        /// </summary>
        private void OnFeatureStatusChanged(EFeatures feature, EFeatureStatus status)
        {
            if (feature == EFeatures.SHOP_KEY_PACK)
            {
                keyPackage.State.IsLocked.Value = status == EFeatureStatus.LOCKED;
            }
            else if (feature == EFeatures.SHOP_IDLE_REWARD)
            {
                idleRewardPackage.State.IsLocked.Value = status == EFeatureStatus.LOCKED;
            }
            else if (feature == EFeatures.SHOP_AD_OFFER)
            {
                foreach (var adOffer in AdOffers)
                {
                    adOffer.State.IsLocked.Value = status == EFeatureStatus.LOCKED;
                }
            }
        }

        /// <summary>
        /// Before adding, at most one out-of-stock offer is pruned. A signal follows either the
        /// addition or, for an event already listed, only an actual removal.
        /// </summary>
        private void OnEventStart(GalbezoEvent evt)
        {
            if (evt is SpecialOfferEvent specialOffer)
            {
                var removedEvents = RemoveExpiredOffers(1);
                if (!dynamicPackages.Contains(specialOffer))
                {
                    dynamicPackages.Add(specialOffer);
                    LOGGER.LogDebug("SpecialOffer started: {0} - {1}", evt.Id,
                        specialOffer.ShopPackage.TypeContext.Id);
                    SendUpdateSignal();
                }
                else
                {
                    if (removedEvents > 0)
                    {
                        SendUpdateSignal();
                    }
                }
            }
        }

        /// <summary>
        /// Matches on ordinal string equality of the event Id and returns null if no listed event
        /// matches.
        /// </summary>
        private SpecialOfferEvent GetOfferEvent(string id)
        {
            foreach (var specialOffer in dynamicPackages)
            {
                if (string.Equals(specialOffer.Id, id))
                {
                    return specialOffer;
                }
            }

            return null;
        }

        /// <summary>
        /// Area-pack offers are removed and disposed at once. Other offers stay listed with a zero
        /// count, so they report Cooldown or OutOfStock until RemoveExpiredOffers prunes them.
        /// </summary>
        private void OnEventEnd(GalbezoEvent evt)
        {
            if (evt is SpecialOfferEvent specialOffer)
            {
                if (specialOffer.ShopPackage.HasContext<AreaPackShopPackageContext>())
                {
                    if (dynamicPackages.Remove(specialOffer))
                    {
                        specialOffer.ShopPackage.State.Dispose();
                        LOGGER.LogDebug("SpecialOffer removed: {0} - {1}", evt.Id,
                            specialOffer.ShopPackage.TypeContext.Id);
                        SendUpdateSignal();
                    }
                }
                else
                {
                    if (dynamicPackages.Contains(specialOffer))
                    {
                        LOGGER.LogDebug("SpecialOffer expired but removed event: {0} - {1}", evt.Id,
                            specialOffer.ShopPackage.TypeContext.Id);
                        // Writing zero goes through the state's count subscription, which calls
                        // OnExpired and raises OnExpire.
                        specialOffer.ShopPackage.State.PurchaseCount.Value = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Iterates over a copy because matching offers are removed from dynamicPackages inside the
        /// loop. It stops once amount removals are reached and returns how many were removed.
        /// </summary>
        private int RemoveExpiredOffers(int amount)
        {
            var listCopy = new List<SpecialOfferEvent>(dynamicPackages);
            var removedCount = 0;
            foreach (var offer in listCopy)
            {
                if (offer.ShopPackage.State.GetState() == EPackageState.OutOfStock)
                {
                    offer.ShopPackage.State.Dispose();
                    dynamicPackages.Remove(offer);
                    LOGGER.LogDebug("SpecialOffer ended: {0}", offer);
                    removedCount++;
                    if (removedCount == amount)
                    {
                        return removedCount;
                    }
                }
            }

            return removedCount;
        }

        /// <summary>
        /// Disposes every previous ad-offer package, then builds one package per stored offer, with
        /// its own context object and its lock read from SHOP_AD_OFFER.
        /// </summary>
        private void UpdateAdOffers()
        {
            var storage = GlobalContext.GetModel<IGameState>().User.AdOffers;

            ClearPackageList(AdOffers);

            foreach (var adOffer in storage.Offers)
            {
                var adOfferContext = new AdOfferTypeContext(adOffer);

                var packageContext = UnityEngine.ScriptableObject.CreateInstance<AdOfferShopPackageContext>();
                packageContext.Offer = adOffer;

                var description = new ShopPackageDescription.Builder()
                    .WithFeature(EFeatures.SHOP_AD_OFFER)
                    .WithDefaultShopPlacement(EShopPlacement.AdOffer)
                    .WithCategory(EShopPackageCategory.Free)
                    .Build();

                var shopPackage = new ShopPackage(adOfferContext,
                    ShopPackageCost.Ad, description, packageContext,
                    new ShopPackageState()
                );
                // For example, a TimeLeft of 30 gives a count of 0 and Cooldown state. When the
                // cooldown timer then finishes, OnCooldownFinished raises the count to 1 and the
                // offer becomes Purchaseable.
                shopPackage.State.CooldownTimer.SetSecondsLeft(adOffer.TimeLeft);
                shopPackage.State.PurchaseCount.Value = adOffer.TimeLeft > 0 ? 0 : 1;
                shopPackage.State.IsLocked.Value = GlobalContext.GetService<FeatureService>().HasStatus(
                    EFeatures.SHOP_AD_OFFER,
                    EFeatureStatus.LOCKED);
                AdOffers.Add(shopPackage);

                LOGGER.LogDebug("AdOffer added: {0}", adOffer.OfferIndex);
            }

            SendUpdateSignal();
        }

        private void SendUpdateSignal()
        {
            GlobalContext.GetSignal<UpdateShopPackagesSignal>().Dispatch();
        }

        /// <summary>
        /// Returns a new list on each call, in event order, so callers can modify it without
        /// affecting dynamicPackages.
        /// </summary>
        public List<IShopPackage> GetDynamicPackages()
        {
            var packages = new List<IShopPackage>(dynamicPackages.Count);
            foreach (var eventPackage in dynamicPackages)
            {
                packages.Add(eventPackage.ShopPackage);
            }

            return packages;
        }
    }
}
