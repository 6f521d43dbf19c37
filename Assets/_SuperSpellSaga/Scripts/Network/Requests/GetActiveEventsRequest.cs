/*
 * Fetches the currently active events with a GET to event/getactive and resolves with the
 * List<GameEvent> produced by BackendEventList.ParseList. No user-update handle is involved.
 * Request errors go to LogExceptionHandler, and the returned promise rejects if the request fails
 * or ParseList throws.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class GetActiveEventsRequest : ASuperSpellBackendRequest<GetActiveEventsRequest>
    {
        public const string PATH = "event/getactive";
        public override string Path
        {
            get { return PATH; }
        }

        public override EHttpMethodType MethodType
        {
            get { return EHttpMethodType.GET; }
        }

        public static IPromise<List<GameEvent>> SendRequest(bool withIndicator)
        {
            var returnPromise = new Promise<List<GameEvent>>();
            // withIndicator is passed through unchanged and has no default value, so every caller
            // chooses it.
            SendRequest<BackendEventList>(withIndicator, LogExceptionHandler)
                .Then(backendEventList =>
                {
                    var events = backendEventList.ParseList();
                    returnPromise.Resolve(events);
                })
                .Catch(ex =>
                {
                    returnPromise.Reject(ex);
                });
            return returnPromise;
        }
    }
}
