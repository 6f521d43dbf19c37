/*
 * POSTs to the shop product-list path with the store id and currency code as a string pair. The
 * caller chooses the type the response is read as.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests {
    public class GetShopProductsBackendRequest : ASuperSpellBackendRequest<GetShopProductsBackendRequest> {

        public const string PATH = "shop/getproducts";

        public override string Path {
            get { return PATH; }
        }
        public override EHttpMethodType MethodType {
            get { return EHttpMethodType.POST; }
        }

        public static IPromise<TResponse> SendRequest<TResponse>(string storeId, string currencyCode, bool withIndicator) {
            // Errors go to the base class's LogExceptionHandler, because callers cannot supply a
            // handler here.
            return SendRequest<TResponse>(new BackendGenericPair<string, string>{valueOne = storeId, valueTwo = currencyCode}, withIndicator, LogExceptionHandler);
        }
    }
}
