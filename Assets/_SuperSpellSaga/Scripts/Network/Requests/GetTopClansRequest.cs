/*
 * Fetches the top clans by posting the limit as a BackendGenericValue<int> to clan/gettopclans.
 * The raw promise goes straight to BackendResponseHandler.HandleBackendClanList, which produces
 * the returned list of Clan objects.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests {
    public class GetTopClansRequest : ASuperSpellBackendRequest<GetTopClansRequest> {
        public static IPromise<List<Clan>> SendRequest(int limit, bool withIndicator = true) {
            return BackendResponseHandler.HandleBackendClanList(
                SendRequest<BackendClanList>(new BackendGenericValue<int>() { value = limit }, withIndicator, DefaultExceptionHandler));
        }

        public override string Path => "clan/gettopclans";

        public override EHttpMethodType MethodType => EHttpMethodType.POST;
    }
}
