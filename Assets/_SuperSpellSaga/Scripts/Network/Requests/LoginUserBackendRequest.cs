/*
 * Logs a user in by posting the user id, language and the shop service's store name as a triple.
 * It returns the raw BackendLoginResponse promise without further processing.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Service;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class LoginUserBackendRequest : ASuperSpellBackendRequest<LoginUserBackendRequest>
    {
        public const string PATH = "user/login"; 

        /// <summary>
        /// The retry count is overridden to 0 for login.
        /// </summary>
        public override bool OverrideRetryCount => true;

        public override int RetryCount => 0;

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;
        
        public static IPromise<BackendLoginResponse> SendRequest(string userId, string language,
            bool withIndicator = false, Action<Exception> exceptionHandler = null)
        {
            // The store name is read from the shop service at send time, so that service must
            // already be registered in GlobalContext.
            BackendGenericTriple<string, string, string> body = new BackendGenericTriple<string, string, string>
            {
                valueOne = userId,
                valueTwo = language,
                valueThree = GlobalContext.GetService<IShopService>().StoreAsString
            };

            return SendRequest<BackendLoginResponse>(body, withIndicator, exceptionHandler);
        }
    }
}
