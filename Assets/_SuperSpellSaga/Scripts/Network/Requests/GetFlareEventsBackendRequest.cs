/*
 * Fetches flare events with a GET to event/getflareevents, without an indicator and flagged as
 * non-modifying, and parses each backend entry through EventParser. Entries for which the parser
 * returns null are dropped. The Then chain itself is returned, so a failed request or a parser
 * exception rejects it.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Events;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class GetFlareEventsBackendRequest : ASuperSpellBackendRequest<GetFlareEventsBackendRequest>
    {
        public const string PATH = "event/getflareevents";
        public override string Path
        {
            get { return PATH; }
        }

        public override EHttpMethodType MethodType
        {
            get { return EHttpMethodType.GET; }
        }

        public override bool IsModifyingRequest
        {
            get { return false; }
        }

        public static IPromise<List<GalbezoEvent>> SendRequest()
        {
            var returnPromise = SendRequest<BackendGalbezoEventList>(false, LogExceptionHandler)
                .Then(backendList =>
                {
                    var result = new List<GalbezoEvent>();
                    for (int i = 0; i < backendList.value.Count; i++)
                    {
                        // Counts down from the list size and never reaches zero. With 3 entries,
                        // index 0 gets 3, index 1 gets 2 and index 2 gets 1.
                        var reversedIndex = backendList.value.Count - i;
                        var parsedEvent = EventParser.Parse(backendList.value[i], reversedIndex);
                        if (parsedEvent != null)
                        {
                            result.Add(parsedEvent);
                        }
                    }

                    return result;
                });
            return returnPromise;
        }
    }
}
