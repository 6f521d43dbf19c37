/*
 * Sends clan changes to clan/modify as a POST, converting the ClanModificationData with ToBackend
 * first. The answer has no typed result, so the promise only reports success or failure, with
 * errors passed to the default handler.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests {
    public class ModifyClanRequest : ASuperSpellBackendRequest<ModifyClanRequest> {
        public static IPromise SendRequest(ClanModificationData modifications, bool withIndicator) {
            return SendRequest(modifications.ToBackend(), withIndicator, DefaultExceptionHandler);
        }

        // COMMUNICATION DETAILS

        public override string Path {
            get { return "clan/modify"; }
        }
        public override EHttpMethodType MethodType { get { return EHttpMethodType.POST; } }
    }
}
