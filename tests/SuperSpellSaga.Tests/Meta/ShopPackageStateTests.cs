/*
 * Builds shop package states from chosen observables, drives their cooldown and life timers by
 * setting seconds left directly, and checks which state GetState reports and how the purchase
 * count changes. The realtime timer contexts from TimerServiceTests are installed before each test
 * and removed after it. A last test checks which kinds of cost are paid with in-game currency.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Observable;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Configs.impl;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;
using Xunit;

namespace SuperSpellSaga.Tests.Meta
{
    /// <summary>
    /// What a shop offer shows and allows: its lock, its stock, the cooldown that refills the
    /// stock, its lifetime, and what it costs.
    /// </summary>
    [Collection("GlobalContext")]
    public class ShopPackageStateTests : TimerServiceTests
    {
        // Cooldowns count down on the realtime timer, which runs on the timer service.
        public ShopPackageStateTests() : base("Test.Shop")
        {
        }

        [Fact]
        public void ALockedOfferStaysLockedWhateverItsStock()
        {
            // Three purchases left, so only the lock decides the state.
            var state = new ShopPackageState(purchaseCount: new Observable<int> { Value = 3 });

            state.IsLocked.Value = true;
            Assert.Equal(EPackageState.Locked, state.GetState());

            state.IsLocked.Value = false;
            Assert.Equal(EPackageState.Purchaseable, state.GetState());
        }

        [Fact]
        public void ASoldOutOfferWaitsForItsCooldownAndThenHasOneMore()
        {
            var state = new ShopPackageState(purchaseCount: new Observable<int> { Value = 1 });

            // The stock drops to zero and a 60 second cooldown starts, so the state is Cooldown,
            // not OutOfStock.
            state.PurchaseCount.Value = 0;
            state.CooldownTimer.SetSecondsLeft(60);
            Assert.Equal(EPackageState.Cooldown, state.GetState());

            // Reaching zero adds one to the stock, from 0 to 1, and the offer can be bought again.
            state.CooldownTimer.SetSecondsLeft(0);
            Assert.Equal(1, state.PurchaseCount.Value);
            Assert.Equal(EPackageState.Purchaseable, state.GetState());
        }

        [Fact]
        public void UnlimitedStockIsNotRaisedByACooldown()
        {
            // Built without a count, the purchase count is -1, and a finished cooldown leaves it
            // there.
            var state = new ShopPackageState();

            state.CooldownTimer.SetSecondsLeft(60);
            state.CooldownTimer.SetSecondsLeft(0);

            Assert.Equal(-1, state.PurchaseCount.Value);
            Assert.Equal(EPackageState.Purchaseable, state.GetState());
        }

        [Fact]
        public void AnOfferWhoseLifetimeEndsIsSoldOutAndSaysSo()
        {
            // With 60 seconds of lifetime left and a maximum shown lifetime of 120, ShowLifetime
            // is true.
            var state = new ShopPackageState(hasLifetime: true, maxShownLifetime: new Observable<int> { Value = 120 });
            int expired = 0;
            state.OnExpire += () => expired++;

            state.LifeTimer.SetSecondsLeft(60);
            Assert.True(state.ShowLifetime);
            Assert.Equal(EPackageState.Purchaseable, state.GetState());

            // Checking expired > 0 rather than == 1 allows the event to fire more than once.
            state.LifeTimer.SetSecondsLeft(0);
            Assert.Equal(EPackageState.OutOfStock, state.GetState());
            Assert.Equal(0, state.PurchaseCount.Value);
            Assert.True(expired > 0);
            Assert.False(state.ShowLifetime);
        }

        [Fact]
        public void OnlySoftAndHardCurrencyCostsArePaidInGame()
        {
            Assert.True(ShopPackageCost.Create(EShopPaymentType.SoftCurrency, 250).UsesIngameCurrency());
            Assert.True(ShopPackageCost.Create(EShopPaymentType.HardCurrency, 20).UsesIngameCurrency());
            // The store price is passed as a ready-formatted string.
            Assert.False(ShopPackageCost.CreateIAP("4,99 €").UsesIngameCurrency());
            Assert.False(ShopPackageCost.Ad.UsesIngameCurrency());
            Assert.False(ShopPackageCost.Free.UsesIngameCurrency());
        }
    }
}
