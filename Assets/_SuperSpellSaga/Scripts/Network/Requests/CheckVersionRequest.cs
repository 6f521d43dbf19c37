/*
 * GET request that checks the running app version by appending Application.version to the path. It
 * is sent with an empty user id, a retry count overridden to 1 and a request timeout overridden to
 * 15.
 */
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using Galbezo.Network;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class CheckVersionRequest : ASuperSpellBackendRequest<CheckVersionRequest>
    {
        public string PATH = "version/"; 

        public override string Path => PATH + Application.version;

        public override EHttpMethodType MethodType => EHttpMethodType.GET;

        public override string UserId => "";

        public override bool OverrideRetryCount => true;
        public override int RetryCount => 1;
        public override bool OverrideRequestTimeout => true;
        public override float RequestTimeout => 15;
    }
}
