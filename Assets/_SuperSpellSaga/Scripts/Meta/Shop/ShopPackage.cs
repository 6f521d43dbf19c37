/*
 * Describes one shop package and the live state that decides whether it can be bought. ShopPackage
 * holds a fixed type context, description and context, a cost that OverrideCost can replace, and a
 * ShopPackageState. ShopPackageState combines observable lock and purchase-count values with a
 * cooldown timer and a life timer, and GetState turns them into a single EPackageState. Its
 * constructor attaches its own handlers to the purchase count and both timers. Dispose must be
 * called to detach them, because callers can pass in observables and timers they also hold
 * elsewhere.
 */
namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
    using System;
    using _SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
    using _SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
    using _SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
    using _SuperSpellSaga.Scripts.Features.Observable;
    using UnityUtilities.Extensions;

    public class ShopPackage : IShopPackage
    {
        public IShopPackageTypeContext TypeContext { get; }
        public ShopPackageState State { get; }
        public ShopPackageCost Cost { get; private set; }
        public ShopPackageDescription Description { get; }
        public IShopPackageContext Context { get; }

        public ShopPackage(IShopPackageTypeContext typeContext, ShopPackageCost cost, ShopPackageDescription description,
            IShopPackageContext context, ShopPackageState state)
        {
            TypeContext = typeContext;
            Cost = cost;
            Description = description;
            Context = context;
            State = state;
        }

        /// <summary>
        /// Cost is the only value that can change after construction.
        /// </summary>
        public void OverrideCost(ShopPackageCost cost)
        {
            Cost = cost;
        }
    }
    
    public class ShopPackageState : IDisposable
    {
        public Observable<bool> IsLocked { get; }
        public Observable<int> PurchaseCount { get; }
        public Observable<int> MaxShownLifetime { get; }
        public Cooldown CooldownTimer { get; }
        public bool HasLifetime { get; }
        public Cooldown LifeTimer { get; }
        public int Priority { get; set; }

        public ShopPackageState(
            Observable<bool> isLocked = null,
            Observable<int> purchaseCount = null,
            Cooldown cooldownTimer = null,
            Cooldown lifeTimer = null,
            bool hasLifetime = false,
            Observable<int> maxShownLifetime = null
        )
        {
            // -1 means no ordering has been assigned; callers such as the service overwrite it
            // with an offer's priority.
            Priority = -1;
            IsLocked = isLocked ?? new Observable<bool>();
            // A default count of -1 marks an unlimited package: GetState treats any nonzero count
            // as purchasable, and OnCooldownFinished never increments a negative count.
            PurchaseCount = purchaseCount ?? new Observable<int>()
            {
                Value = -1
            };
            CooldownTimer = cooldownTimer ?? new Cooldown();
            LifeTimer = lifeTimer ?? new Cooldown();
            MaxShownLifetime = maxShownLifetime ?? new Observable<int>();
            HasLifetime = hasLifetime;

            // These three subscriptions must mirror Dispose exactly, or a shared timer or
            // observable keeps calling a discarded state.
            PurchaseCount.Subscribe(OnPurchaseCountChanged);
            LifeTimer.OnFinished += OnExpired;
            CooldownTimer.OnFinished += OnCooldownFinished;
        }

        public event Action OnExpire;

        public void Dispose()
        {
            PurchaseCount.Unsubscribe(OnPurchaseCountChanged);
            LifeTimer.OnFinished -= OnExpired;
            CooldownTimer.OnFinished -= OnCooldownFinished;
        }

        /// <summary>
        /// For example, with MaxShownLifetime 3600 and 1800 seconds left on a running life timer,
        /// the countdown is shown; with 5000 seconds left it is not.
        /// </summary>
        public bool ShowLifetime => HasLifetime && LifeTimer.IsRunning && LifeTimer.SecondsLeft <= MaxShownLifetime.Value;

        /// <summary>
        /// The checks run in priority order: a lock hides every other condition, then an ended
        /// lifetime. Next, a zero count means Cooldown while the cooldown runs and OutOfStock
        /// otherwise. Any other count, including the -1 sentinel, is Purchaseable.
        /// </summary>
        public EPackageState GetState()
        {
            if (IsLocked.Value)
            {
                return EPackageState.Locked;
            }

            if (!IsAlive())
            {
                return EPackageState.OutOfStock;
            }

            if (PurchaseCount.Value == 0)
            {
                if (CooldownTimer.IsRunning)
                {
                    return EPackageState.Cooldown;
                }

                return EPackageState.OutOfStock;
            }

            return EPackageState.Purchaseable;
        }

        private bool IsAlive()
        {
            return !HasLifetime || LifeTimer.IsRunning;
        }
        
        /// <summary>
        /// Zeroing the count makes an expired package report OutOfStock or Cooldown. If this write
        /// notifies subscribers, the equal-value check in OnPurchaseCountChanged stops it from
        /// calling back in here.
        /// </summary>
        private void OnExpired()
        {
            PurchaseCount.Value = 0;
            OnExpire.TryInvoke();
        }

        /// <summary>
        /// This restocks by one. For example, a count of 0 becomes 1, moving the state from
        /// Cooldown to Purchaseable.
        /// </summary>
        private void OnCooldownFinished()
        {
            if (PurchaseCount.Value < 0) // not using initial value as purchase count
            {
                return;
            }

            PurchaseCount.Value++;
        }

        /// <summary>
        /// Only a change to zero counts as expiry, so OnExpire fires whenever stock runs out, not
        /// only when the life timer ends.
        /// </summary>
        private void OnPurchaseCountChanged(int oldValue, int newValue)
        {
            if (oldValue == newValue)
            {
                return;
            }

            if (newValue == 0)
            {
                OnExpired();
            }
        }
    }
}
