using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    /// <summary>
    /// Path and method only; requests are sent through the base class's generic SendRequest.
    /// </summary>
    public class CollectSharedSpellPointsRequest : ASuperSpellBackendRequest<CollectSharedSpellPointsRequest>
    {
        public override string Path
        {
            get { return "clan/collectspellpoints"; }
        }

        public override EHttpMethodType MethodType
        {
            get { return EHttpMethodType.GET; }
        }
    }
}
