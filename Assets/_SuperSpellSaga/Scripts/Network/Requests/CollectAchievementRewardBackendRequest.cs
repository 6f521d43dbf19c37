/*
 * Claims the achievement reward for one player stat, sending the stat's enum name as the value.
 * The backend's reward result is applied under the ACHIEVEMENT condition.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class CollectAchievementRewardBackendRequest : ASuperSpellBackendRequest<CollectAchievementRewardBackendRequest>
    {
        public const string PATH = "reward/collectachievementreward";

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise SendRequest(EPlayerStatTypes statType, bool withIndicator)
        {
            var body = new BackendGenericValue<string>
            {
                value = statType.ToString()
            };

            // Taken before sending and handed with the reply to HandleBackendReward.
            var handle = BackendResponseHandler.RegisterUserUpdate();
            var returnPromise = new Promise();
            SendRequest<BackendRewardResult>(body, withIndicator, DefaultExceptionHandler)
            .Then(backendReward =>
            {
                BackendResponseHandler.HandleBackendReward(handle, EConditionType.ACHIEVEMENT, backendReward);
                // The Reward returned by the handler is discarded, so callers learn only success
                // or failure. Failures also dispatch the failed-request signal.
                returnPromise.Resolve();
            })
            .Catch(ex =>
            {
                returnPromise.Reject(ex);
            });
            return returnPromise;
        }
    }
}
