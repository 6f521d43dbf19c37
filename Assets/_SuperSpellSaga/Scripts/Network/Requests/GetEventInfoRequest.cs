/*
 * Looks up one event by season id with a POST to event/get and wraps the returned BackendEvent in
 * a new GameEvent. Errors are reported through LogExceptionHandler, and the returned promise
 * rejects if the request fails or the GameEvent constructor throws.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    /// <summary>
    /// With no access modifier, the class is internal to its assembly.
    /// </summary>
    class GetEventInfoRequest : ASuperSpellBackendRequest<GetEventInfoRequest>
    {
        public const string PATH = "event/get";
        public override string Path
        {
            get { return PATH; }
        }

        public override EHttpMethodType MethodType
        {
            get { return EHttpMethodType.POST; }
        }

        public static IPromise<GameEvent> SendRequest(string seasonId, bool withIndicator)
        {
            // The season id is the only field of the posted body.
            var backendRequest = new BackendGenericValue<string> { value = seasonId };
            var returnPromise = new Promise<GameEvent>();
            SendRequest<BackendEvent>(backendRequest, withIndicator, LogExceptionHandler)
                .Then(backendEvent =>
                {
                    var gameEvent = new GameEvent(backendEvent);
                    returnPromise.Resolve(gameEvent);
                })
                .Catch(ex =>
                {
                    returnPromise.Reject(ex);
                });
            return returnPromise;
        }
    }
}
