/*
 * Sends a purchase as a POST to the shop buy path and turns the reply into an APResponse.
 * SendRequest builds the body from the package's definition id, the store and payload of the IAP
 * data and the currency code. It registers a user-update handle, sends, and on success passes
 * handle and response to BackendResponseHandler. Any failure rejects the returned promise.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests {

    public class BuyFlareProductBackendRequest : ASuperSpellBackendRequest<BuyFlareProductBackendRequest> {

        public const string PATH = "shop/buyflareproduct";

        public override string Path {
            get { return PATH; }
        }

        public override EHttpMethodType MethodType {
            get { return EHttpMethodType.POST; }
        }

        public static IPromise<APResponse> SendRequest(IIAPPackage iapPackage, IAPData iapData, string isoCurrencyCode, bool withIndicator, Action<Exception> exceptionHandler) {
            // Callers must pass an InAppPurchaseDefinition, since for any other type this cast
            // gives null.
            var inAppPurchase = iapPackage as InAppPurchaseDefinition;
            var buyIAPReq = new BackendIAPData {
                definitionId = (int) inAppPurchase.Id,
                store = iapData.Store,
                currencyCode = isoCurrencyCode,
                payload = iapData.Payload
            };
            // Registered before sending and handed back with the reply in
            // HandleBackendIAPResponse.
            var handle = BackendResponseHandler.RegisterUserUpdate();
            var returnPromise = new Promise<APResponse>();
            var backendResponsePromise = SendRequest<BackendIAPResponse>(buyIAPReq, withIndicator, exceptionHandler);
            backendResponsePromise.Then(response => {
                var apResponse = BackendResponseHandler.HandleBackendIAPResponse(handle, response); 
                returnPromise.Resolve(apResponse);
            }).Catch(ex => {
                returnPromise.Reject(ex);
            });
            return returnPromise;
        }

    }

}
