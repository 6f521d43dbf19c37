/*
 * Sends a GET to clan/collectspellpoints and converts the BackendRewardResult into a Reward under
 * the SPELL_SHARING condition type, with a user-update handle registered before the call. The Then
 * chain is returned directly, so its promise rejects if the request fails or HandleBackendReward
 * throws.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    /// <summary>
    /// Collects the spell points other clan members shared; the reward is applied to the user.
    /// </summary>
    public class CollectSharedSpellPointsRequest : ASuperSpellBackendRequest<CollectSharedSpellPointsRequest>
    {
        /// <summary>
        /// A null exceptionHandler falls back to DefaultExceptionHandler.
        /// </summary>
        public static new IPromise<Reward> SendRequest(bool withIndicator, Action<Exception> exceptionHandler)
        {
            UserUpdateHandle handle = BackendResponseHandler.RegisterUserUpdate();
            return SendRequest<BackendRewardResult>(withIndicator, exceptionHandler ?? DefaultExceptionHandler)
                .Then(backendReward => BackendResponseHandler.HandleBackendReward(handle, EConditionType.SPELL_SHARING, backendReward));
        }

        public override string Path
        {
            get { return "clan/collectspellpoints"; }
        }

        public override EHttpMethodType MethodType
        {
            get { return EHttpMethodType.GET; }
        }
    }
}
