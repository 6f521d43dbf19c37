/*
 * Posts a quest start to the backend as a pair of the map slot id and the heroes' definition ids,
 * and returns a promise with no response data.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class StartQuestBackendRequest : ASuperSpellBackendRequest<StartQuestBackendRequest>
    {
        public const string PATH = "quest/start";

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        /// <summary>
        /// Starts the quest in the given map slot with the listed heroes.
        /// </summary>
        public static IPromise SendRequest(MapSlot slot, List<Hero> heroes, bool withIndicator = true)
        {
            // Each list entry keeps its position, and a null hero becomes -1, so [hero with id 5,
            // null] is sent as [5, -1].
            BackendGenericPair<string, List<int>> request = new()
            {
                valueOne = slot.Id,
                valueTwo = heroes.ConvertAll(hero => hero?.Definition.Id.GetDecrypted() ?? -1)
            };

            // Failures go to the default exception handler rather than only being logged.
            return SendRequest(request, withIndicator, DefaultExceptionHandler);
        }
    }
}
