/*
 * Puts an emote into one of the player's emote slots by posting the emote id and slot number as a
 * pair to user/setemote. The answer has no typed result, and errors go to LogExceptionHandler
 * before the promise rejects.
 */
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests {
    public class SelectEmoteRequest : ASuperSpellBackendRequest<SelectEmoteRequest> {
        // COMMUNICATION DETAILS

        public const string PATH = "user/setemote";
        public override string Path {
            get { return PATH; }
        }
        public override EHttpMethodType MethodType { get { return EHttpMethodType.POST; } }

        public static IPromise SendRequest(int emoteId, int slot, bool withIndicator) {
            return SendRequest(new BackendGenericPair<int, int>() { valueOne = emoteId, valueTwo = slot }, withIndicator, LogExceptionHandler);
        }
    }
}
