/*
 * Searches clans with a POST to clan/find, turning a ClanFilter into the BackendClanFilter body.
 * It hands the resulting promise to HandleBackendClanList, which yields the list of Clan objects.
 * Numeric bounds travel as strings and are sent only when they narrow the search.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Data;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class FindClansRequest : ASuperSpellBackendRequest<FindClansRequest>
    {
        public override string Path
        {
            get { return "clan/find"; }
        }

        public override EHttpMethodType MethodType
        {
            get { return EHttpMethodType.POST; }
        }

        public static IPromise<List<Clan>> SendRequest(ClanFilter filter, bool withIndicator, Action<Exception> exceptionHandler = null)
        {
            var backendFilter = new BackendClanFilter{
                name = filter.Name,
                region = filter.Region != null ? filter.Region.RegionCode : null,
            };
            // A zero or negative minimum score is left out: MinScore 0 sends no minScore, while
            // MinScore 500 sends "500".
            if (filter.MinScore > 0)
            {
                backendFilter.minScore = filter.MinScore.ToString();
            }
            // Both member bounds are sent together once either differs from 0 and 30. For example,
            // min 0 and max 30 sends neither, while min 5 and max 30 sends "5" and "30".
            if (filter.MinMemberCount > 0 || filter.MaxMemberCount < 30)
            {
                backendFilter.minMember = filter.MinMemberCount.ToString();
                backendFilter.maxMember = filter.MaxMemberCount.ToString();
            }
            backendFilter.joinable = filter.IsJoinable;
            // A null exceptionHandler falls back to DefaultExceptionHandler.
            var promise = SendRequest<BackendClanList>(backendFilter, withIndicator, exceptionHandler ?? DefaultExceptionHandler);
            return BackendResponseHandler.HandleBackendClanList(promise);
        }
    }
}
