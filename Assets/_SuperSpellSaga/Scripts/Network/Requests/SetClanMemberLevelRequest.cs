/*
 * Sets a clan member's level by posting a pair to clan/setmemberlevel: the level comes first and
 * the member's user tag second, the reverse of this method's argument order. Errors go to the
 * default handler, and the returned promise carries no result.
 */
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests {
    public class SetClanMemberLevelRequest : ASuperSpellBackendRequest<SetClanMemberLevelRequest> {
        public static IPromise SendRequest(string memberUserTag, int level, bool withIndicator) {
            return SendRequest(
                new BackendGenericPair<int, string>() {
                    valueOne = level,
                    valueTwo = memberUserTag
                }, withIndicator, DefaultExceptionHandler
            );
        }

        public override string Path {
            get { return "clan/setmemberlevel"; }
        }
        public override EHttpMethodType MethodType { get { return EHttpMethodType.POST; } }
    }
}
