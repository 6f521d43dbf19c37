using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    /// <summary>
    /// Path and method only; callers send through the base class.
    /// </summary>
    public class CreateClanRequest : ASuperSpellBackendRequest<CreateClanRequest>
    {
        public override string Path
        {
            get { return "clan/create"; }
        }

        public override EHttpMethodType MethodType
        {
            get { return EHttpMethodType.POST; }
        }
    }
}
