/*
 * Converts spell points with a POST to spelltree/convertspellpoints, sending the entries of a
 * SpellConversionRequest and returning the granted Reward. The entries are wrapped in a
 * BackendGenericValue as the body. The BackendRewardResult that comes back goes to
 * HandleBackendReward together with the user-update handle and the SPELL_POINT_CONVERSION
 * condition type.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellConversion;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class ConvertSpellPoinsRequest : ASuperSpellBackendRequest<ConvertSpellPoinsRequest>
    {
        public const string PATH = "spelltree/convertspellpoints";
        public override string Path
        {
            get { return PATH; }
        }

        public override EHttpMethodType MethodType
        {
            get { return EHttpMethodType.POST; }
        }

        public static IPromise<Reward> SendRequest(SpellConversionRequest request, bool withIndicator)
        {
            var handle = BackendResponseHandler.RegisterUserUpdate();
            // The list from GetBackendEntries is built once, when SendRequest runs, and becomes
            // the value of the posted body.
            var backendRequest = new BackendGenericValue<List<BackendSpellConversionData>>{value = request.GetBackendEntries()};
            var returnPromise = new Promise<Reward>();

            // Failures of the POST and exceptions from the response handling both end in Catch and
            // reject returnPromise.
            SendRequest<BackendRewardResult>(backendRequest, withIndicator, DefaultExceptionHandler)
                .Then(response =>
                {
                    var reward = BackendResponseHandler.HandleBackendReward(handle, EConditionType.SPELL_POINT_CONVERSION, response);
                    returnPromise.Resolve(reward);
                })
                .Catch(ex =>
                {
                    returnPromise.Reject(ex);
                });
            return returnPromise;
        }
    }
}
