/*
 * Posts the tutorial progress and an asynchronous tutorial id, in that order, as an int pair built
 * through the pair's two-argument constructor. The promise comes straight from the base request.
 * Failures are logged rather than sent to the default handler.
 */
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class SetTutorialProgressBackendRequest : ASuperSpellBackendRequest<SetTutorialProgressBackendRequest>
    {
        public const string PATH = "user/updateTutorialProgress";

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise SendRequest(int tutorialProgress, int asynchronousTutorialId, bool withIndicator)
        {
            BackendGenericPair<int, int> request = new(tutorialProgress, asynchronousTutorialId);
            return SendRequest(request, withIndicator, LogExceptionHandler);
        }
    }
}
