using System;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    /// <summary>
    /// Shares spell points with the clan member who asked for them; the reward for sharing is
    /// applied to the user.
    /// </summary>
    public class ShareSpellPointsRequest : ASuperSpellBackendRequest<ShareSpellPointsRequest>
    {
        /// <summary>
        /// Sends the member's tag and the number of points shared.
        /// </summary>
        public static IPromise<Reward> SendRequest(SpellSharingData sharingData, bool withIndicator, Action<Exception> exceptionHandler)
        {
            BackendGenericPair<string, int> request = new BackendGenericPair<string, int>(sharingData.TargetMember.Tag, sharingData.Amount);
            UserUpdateHandle handle = BackendResponseHandler.RegisterUserUpdate();
            return SendRequest<BackendRewardResult>(request, withIndicator, exceptionHandler ?? DefaultExceptionHandler)
                .Then(backendReward => BackendResponseHandler.HandleBackendReward(handle, EConditionType.SPELL_SHARING, backendReward));
        }

        

        /// <summary>
        /// Unlike the other requests, the path is inline and there is no PATH constant.
        /// </summary>
        public override string Path => "clan/sharespellpoints";
        
        public override EHttpMethodType MethodType => EHttpMethodType.POST;
    }
}
