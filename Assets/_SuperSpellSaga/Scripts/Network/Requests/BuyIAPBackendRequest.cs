/*
 * Reports a completed in-app purchase to the backend with its store, payload, price paid, currency
 * code and offer code. It resolves with the IAPResponse built from the reply.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class BuyIAPBackendRequest : ASuperSpellBackendRequest<BuyIAPBackendRequest>
    {
        public const string PATH = "shop/buyiap"; 

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise<IAPResponse> SendRequest(IAPData iapData, string isoCurrencyCode, float spentAmount,
            string offerCode, bool withIndicator, Action<Exception> exceptionHandler)
        {
            var body = new BackendIAPData
            {
                store = iapData.Store,
                payload = iapData.Payload,
                currencyAmount = spentAmount,
                currencyCode = isoCurrencyCode,
                promotionId = offerCode
            };

            // Registered before the request is sent and handed, together with the reply, to
            // HandleBackendIAPResponse, which builds the result.
            var handle = BackendResponseHandler.RegisterUserUpdate();
            var returnPromise = new Promise<IAPResponse>();
            // Unlike the other shop requests, the caller chooses the exception handler here.
            // Errors still reach the returned promise through Catch.
            SendRequest<BackendIAPResponse>(body, withIndicator, exceptionHandler)
            .Then(response =>
            {
                var result = BackendResponseHandler.HandleBackendIAPResponse(handle, response);
                returnPromise.Resolve(result);
            })
            .Catch(ex =>
            {
                returnPromise.Reject(ex);
            });

            return returnPromise;
        }

    }
}
