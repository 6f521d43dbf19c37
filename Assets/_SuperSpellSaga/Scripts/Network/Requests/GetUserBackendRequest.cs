/*
 * GET request for the current user. It adds only its path and method, so identity comes from the
 * base class and the body and reply type from callers.
 */
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class GetUserBackendRequest : ASuperSpellBackendRequest<GetUserBackendRequest>
    {
        public const string PATH = "user/get"; 

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.GET;

    }
}
