/*
 * Checks and carries out a player's request to buy or collect a shop package. Execute runs guard
 * checks in a fixed order (negative hard currency, package state, connectivity) and then routes by
 * payment type: free and affordable packages go to ExecuteNow, IAP goes to the store service, and
 * other ad-paid packages play an ad first. ExecuteNow then routes by package type to the backend
 * request that grants the reward. Each path reports its progress through global signals and opens
 * reward or pop-up dialogs. Services, models and signals are fetched from GlobalContext on each
 * call, so the command keeps no state apart from its static logger.
 */
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Services;
using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
using Assets._SuperSpellSaga.Scripts.Features.Events.ReplaceOffer;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.IronSourceSdk;
using Assets._SuperSpellSaga.Scripts.Meta.Ads;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.HeroKeys;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Service;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
  public class BuyShopPackageCommand : ICommand<IShopPackage>
  {
    /// <summary>
    /// Shared by all instances and used for the unknown-type error and the premium-path info
    /// message.
    /// </summary>
    private static IGalbezoLogger LOGGER =
      LogManager.GetLogger( typeof( BuyShopPackageCommand ) );

    /// <summary>
    /// Nothing is returned to the caller, so results surface only through signals, dialogs and
    /// toasts.
    /// </summary>
    public void Execute( IShopPackage shopPackage )
    {
      var user = GlobalContext.GetModel<IGameState>().User;

      // Check negative hard currency amount
      if ( user.HardCurrency.Amount < 0 && shopPackage.Cost.PaymentType != EShopPaymentType.IAP )
      {
        // A negative hard-currency balance blocks every non-IAP purchase, including free and ad
        // ones, because this check runs before the payment switch. IAP is exempt, so real-money
        // buys still go through.
        GlobalContext.GetService<ErrorService>().ShowError( ErrorCodes.NegativeCurrencies );

        // Opens the hard-currency offer for the deficit. A balance of -50 dispatches HARD_CURRENCY
        // with 50.
        GlobalContext.GetSignal<ShowShopPackageSignal>()
          .Dispatch( ERewardType.HARD_CURRENCY, Mathf.Abs( user.HardCurrency.Amount ) );

        return;
      }

      // Check Package State
      switch ( shopPackage.State.GetState() )
      {
        // Each blocking state shows its toast and stops. Any other state falls through to the
        // checks below.
        case EPackageState.Locked:
          GlobalContext.GetSignal<ShowToastSignal>()
                       .Dispatch( new ToastVO( new LocalizedText( "label_shop_locked" ) ) );

          return;

        case EPackageState.OutOfStock:
          GlobalContext.GetSignal<ShowToastSignal>()
                       .Dispatch( new ToastVO( new LocalizedText( "label_shop_outOfStock" ) ) );

          return;

        case EPackageState.Cooldown:
          GlobalContext.GetSignal<ShowToastSignal>()
                       .Dispatch( new ToastVO( new LocalizedText( "label_shop_itemOnCooldown" ) ) );

          return;
      }

      // Returns silently when offline, and no toast or dialog is raised here. Because this comes
      // after the state checks, locked, out-of-stock and cooldown toasts still appear while
      // offline.
      if ( !GlobalContext.GetService<NetworkService>().InternetReachable() )
        return;

      // Check payment type
      switch ( shopPackage.Cost.PaymentType )
      {
        // Free packages skip every cost check.
        case EShopPaymentType.Free:
          ExecuteNow( shopPackage );

          break;

        // Real-money purchases are handed to the store service, and no reward is granted in this
        // command.
        case EShopPaymentType.IAP:
          BuyIAP( shopPackage );

          break;

        case EShopPaymentType.Ad:
        {
          // Ad offers go straight to ExecuteNow because CollectAdOffer runs its own ad. Other
          // ad-paid packages play an ad first through WatchAd.
          if ( shopPackage.TypeContext.Type == EShopPackageType.AdOffer )
            ExecuteNow( shopPackage );
          else
            WatchAd( shopPackage );

          break;
        }

        // Any other payment type is treated as an in-game currency cost.
        default:

          // Check currency
          if ( !CheckCurrency( shopPackage.Cost ) )
          {
            // On a shortfall, the matching currency's offer is shown with the full package cost,
            // not the missing difference. A cost of 100 with 80 on hand dispatches 100.
            var currencyService = GlobalContext.GetService<CurrencyService>();
            var definition = currencyService.GetCurrencyDefinition( shopPackage.Cost.PaymentType );

            GlobalContext.GetSignal<ShowShopPackageSignal>()
              .Dispatch( definition.RewardType, shopPackage.Cost.Amount );
          }
          else
            ExecuteNow( shopPackage );

          break;
      }
    }

    /// <summary>
    /// Costs that don't use an in-game currency always pass. Otherwise the balance must reach the
    /// cost: 100 against a cost of 100 passes, and 99 fails.
    /// </summary>
    private bool CheckCurrency( ShopPackageCost cost )
    {
      if ( !cost.UsesIngameCurrency() ) return true;

      return GlobalContext.GetService<CurrencyService>()
        .GetCurrencyAmount( cost.PaymentType ) >= cost.Amount;
    }

    /// <summary>
    /// Runs once payment has been validated or the ad has played, and grants the package by its
    /// package type rather than its payment type.
    /// </summary>
    private void ExecuteNow( IShopPackage shopPackage )
    {
      switch ( shopPackage.TypeContext.Type )
      {
        case EShopPackageType.Package:
        case EShopPackageType.Promo:
          BuyShopPackage( shopPackage );
          break;

        case EShopPackageType.IdleReward:
          CollectIdleReward( shopPackage );
          break;

        case EShopPackageType.KeyPack:
          CollectKeys( shopPackage );
          break;
        
        case EShopPackageType.AdOffer:
          CollectAdOffer( shopPackage );
          break;

        default:
          // Unhandled types are logged, not thrown. The name is passed as a lambda, which leaves
          // localization to the logger.
          LOGGER.LogError( "UNKNOWN SHOP PACKAGE {0}",
                           () => shopPackage.Description.Name.Create().Localize() );

          break;
      }
    }

    private void BuyShopPackage( IShopPackage shopPackage )
    {
      // Currency-shop packages skip the rewards dialog here. The request receives the opposite
      // flag, which is true for currency packages.
      bool showBuyRewards = !( shopPackage.Context is CurrencyShopPackageContext );

      // Dispatched before the request is sent, so listeners hear of the purchase whether or not
      // the backend accepts it.
      GlobalContext.GetSignal<BoughtShopPackageSignal>().Dispatch( shopPackage );

      IPromise<Reward> promise = null;

      // Promos are bought by event id. Any other type that reaches here is read as an
      // IdTypeContext by definition id, and the as-cast yields null if the package carries a
      // different type context.
      if ( shopPackage.TypeContext.Type == EShopPackageType.Promo )
      {
        promise =
          BuyPromotionBackendRequest.SendRequest( shopPackage.GetType<PromoTypeContext>()
                                                             .Event.EventId,
                                                  !showBuyRewards );
      }
      else
      {
        promise =
          BuyShopPackageBackendRequest
           .SendRequest( shopPackage.GetType<IdTypeContext>().DefinitionId, !showBuyRewards );
      }

      promise.Then( ( Reward reward ) =>
                    {
                      // Remaining purchases are counted down only after the backend confirms, and
                      // never below zero.
                      if ( shopPackage.State.PurchaseCount.Value > 0 ) shopPackage.State.PurchaseCount.Value--;

                      GlobalContext.GetSignal<ReceivedBoughtShopPackageSignal>()
                                   .Dispatch( shopPackage, reward );
                    } )
           .Catch( ( exception ) =>
                   {
                     // A timed-out backend error is shown as an expired-package pop-up with a
                     // single OK button. Every other failure goes to the generic backend-failure
                     // signal.
                     if ( exception is BackendException backendException &&
                          backendException.HasBackendErrorCode( EBackendErrorCode.TimedOut ) )
                     {
                       var popUpDialogContext = new PopUpDialogContext
                                                {
                                                  HeaderText =
                                                    new LocalizedText( "label_shopPackageExpired_header" ),
                                                  MessageText =
                                                    new LocalizedText( "label_shopPackageExpired_message" )
                                                };

                       popUpDialogContext.AddButton( DefaultPopUpButtonLabels.Ok, null );

                       GlobalContext.GetSignal<OpenDialogSignal>()
                                    .Dispatch<PopupDialog>( popUpDialogContext );
                     }
                     else
                     {
                       GlobalContext
                        .GetSignal<BackendRequestFailedSignal>()
                        .Dispatch<BuyShopPackageBackendRequest>( exception );
                     }
                   } );

      // The dialog is given the request promise itself, not the Then/Catch chain, so it sees the
      // backend's own result or rejection. It opens immediately, while the request is still
      // pending.
      if ( showBuyRewards )
      {
        var rewardsDialogContext = new RewardsDialogContext
                                   {
                                     IntroSetup = new ShopPackageRewardIntroSetup( shopPackage ),
                                     RewardPromise = promise
                                   };

        GlobalContext.GetSignal<OpenDialogSignal>()
                     .Dispatch<RewardsDialog>( rewardsDialogContext );
      }
    }

    /// <summary>
    /// Only starts the store purchase with the product id. The package must carry the
    /// IAPTypeContext that IAPPackage gives it.
    /// </summary>
    private void BuyIAP( IShopPackage shopPackage )
    {
      IAPTypeContext iapContext = shopPackage.GetType<IAPTypeContext>();

      GlobalContext.GetService<IShopService>().PurchaseProduct( iapContext.Package.ProductId );
    }

    private void CollectIdleReward( IShopPackage shopPackage )
    {
      // The dialog opens at once with the whole chain as its promise. On success, the reward is
      // announced as a bought package first and then as an idle reward.
      var context = new RewardsDialogContext
                    {
                      IntroSetup = new ShopPackageRewardIntroSetup( shopPackage ),
                      RewardPromise =
                        CollectIdleRewardBackendRequest.SendRequest()
                                                       .Then( ( Reward reward ) =>
                                                              {
                                                                GlobalContext
                                                                 .GetSignal<
                                                                    ReceivedBoughtShopPackageSignal>()
                                                                 .Dispatch( shopPackage, reward );

                                                                GlobalContext
                                                                 .GetSignal<IdleRewardCollectedSignal>()
                                                                 .Dispatch( shopPackage, reward );
                                                              } )
                                                       .Catch( ( ex ) =>
                                                               {
                                                                 // Failures go to the generic backend-failure signal,
                                                                 // typed with the idle-reward request.
                                                                 GlobalContext
                                                                  .GetSignal<
                                                                     BackendRequestFailedSignal>()
                                                                  .Dispatch
                                                                     <CollectIdleRewardBackendRequest>( ex );
                                                               } )
                    };

      GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>( context );
    }

    private void CollectKeys( IShopPackage shopPackage )
    {
      // The slot check comes before any request, so a full key store produces a pop-up instead of
      // a backend call.
      if ( RewardHelper.HasSpaceForFreeKeys() )
      {
        var context = new RewardsDialogContext
                      {
                        IntroSetup = new ShopPackageRewardIntroSetup( shopPackage ),
                        RewardPromise =
                          CollectHeroKeysBackendRequest.SendRequest()
                                                       .Then( ( Reward reward ) =>
                                                              {
                                                                // Same order as for idle rewards: the generic
                                                                // bought-package signal fires first, then the
                                                                // key-specific one with a fixed string argument.
                                                                GlobalContext
                                                                 .GetSignal<
                                                                    ReceivedBoughtShopPackageSignal>()
                                                                 .Dispatch( shopPackage, reward );

                                                                GlobalContext
                                                                 .GetSignal<HeroKeysCollectedSignal>()
                                                                 .Dispatch( "shop_free_items", reward );
                                                              } )
                                                       .Catch( ( ex ) =>
                                                               {
                                                                 GlobalContext
                                                                  .GetSignal<
                                                                     BackendRequestFailedSignal>()
                                                                  .Dispatch
                                                                     <CollectHeroKeysBackendRequest>( ex );
                                                               } )
                      };

        GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>( context );
      }
      else
      {
        // With no free slot, an informational pop-up with one OK button is shown and nothing is
        // sent to the backend.
        var popUpDialogContext = new PopUpDialogContext
                                 {
                                   HeaderText =
                                     new LocalizedText( "label_noFreeKeySlot_popUpHeader" ),
                                   MessageText =
                                     new LocalizedText( "label_noFreeKeySlot_popUpDesc" )
                                 };

        popUpDialogContext.Buttons.Add( new PopUpDialogButtonVO( DefaultPopUpButtonLabels.Ok ) );

        GlobalContext.GetSignal<OpenDialogSignal>()
                     .Dispatch<PopupDialog>( popUpDialogContext );
      }
    }

    /// <summary>
    /// Plays a shop-placement ad before granting the package. If the ad service reports that
    /// watching isn't required, the package is granted at once.
    /// </summary>
    private void WatchAd( IShopPackage package )
    {
      bool required = GlobalContext.GetService<AdService>().IsAdWatchingRequired();

      if ( !required )
      {
        ExecuteNow( package );

        return;
      }

      var presenter = new AdPresenter( AdPlacementId.shop );
      presenter.AnimatedHide = true;

      // Only a Succeeded result grants the package and then requests the hide, in that order. Any
      // other result grants nothing and leaves the presenter as it is.
      presenter.OnPlaybackFinished += ( result ) =>
                                      {
                                        if ( result == EAdResults.Succeeded )
                                        {
                                          ExecuteNow( package );
                                          presenter.RequestHide();
                                        }
                                      };

      presenter.StartPresentation();
    }

    /// <summary>
    /// The package must carry both an AdOfferTypeContext and an AdOfferShopPackageContext, because
    /// the as-casts in GetType and GetContext yield null otherwise.
    /// </summary>
    private void CollectAdOffer( IShopPackage shopPackage )
    {
      var context = shopPackage.GetType<AdOfferTypeContext>();
      var packReward = shopPackage.GetContext<AdOfferShopPackageContext>()
                                  .Offer.Reward;

      bool required = GlobalContext.GetService<AdService>().IsAdWatchingRequired();

      if ( required )
      {

        // The presenter receives a callback that announces the collection and then sends the
        // backend request. This command never calls that callback itself.
        var presenter = new AdRewardPresenter( AdPlacementId.shop,
                                               () =>
                                               {
                                                 GlobalContext
                                                  .GetSignal<CollectingAdOfferSignal>()
                                                  .Dispatch( shopPackage );

                                                 return CollectAdOfferBackendRequest
                                                  .SendRequest( context.Offer.OfferIndex,
                                                                (int) packReward.Id, true );
                                               } );

        // The collected signal fires only when a reward came back, whatever the result value.
        presenter.OnDone += ( result, reward ) =>
                            {
                              if ( reward != null )
                              {
                                GlobalContext
                                 .GetSignal<AdOfferCollectedSignal>()
                                 .Dispatch( shopPackage, reward );
                              }
                            };

        presenter.Start();
      }
      else
      {
        // When ads aren't required, the offer is requested directly with the same arguments as on
        // the ad path.
        LOGGER.LogInfo( "Premium user. Collect ad offer instantly." );

        var request = CollectAdOfferBackendRequest.SendRequest( context.Offer.OfferIndex,
                                                                (int) packReward.Id, true );

        // The rewards dialog opens only after the backend answers and is given an already-resolved
        // promise. The collected signal waits until that dialog is closed.
        request.Then( ( reward ) =>
                      {
                        var dialogContext = new RewardsDialogContext
                                            {
                                              DialogClosedCallback = () =>
                                                                     {
                                                                       GlobalContext
                                                                        .GetSignal<
                                                                           AdOfferCollectedSignal
                                                                         >()
                                                                        .Dispatch
                                                                           ( shopPackage, reward );
                                                                     },
                                              RewardPromise =
                                                RSG.Promise<Reward>.Resolved( reward )
                                            };

                        GlobalContext.GetSignal<OpenDialogSignal>()
                                     .Dispatch<RewardsDialog>( dialogContext );
                      } );
      }
    }
  }
}
