using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    /// <summary>
    /// Has a path and method but no SendRequest helper, so callers send it through the base class.
    /// </summary>
    public class ShareSpellPointsRequest : ASuperSpellBackendRequest<ShareSpellPointsRequest>
    {
        

        /// <summary>
        /// Unlike the other requests, the path is inline and there is no PATH constant.
        /// </summary>
        public override string Path => "clan/sharespellpoints";
        
        public override EHttpMethodType MethodType => EHttpMethodType.POST;
    }
}
