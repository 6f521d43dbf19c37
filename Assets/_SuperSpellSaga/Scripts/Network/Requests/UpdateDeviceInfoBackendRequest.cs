/*
 * Posts device and advertising identifiers as a BackendUserDeviceInfo, copying each argument to
 * the field of the same name. No argument is checked before sending. The promise comes straight
 * from the base request, and failures use LogExceptionHandler.
 */
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class UpdateDeviceInfoBackendRequest: ASuperSpellBackendRequest<UpdateDeviceInfoBackendRequest>
    {
        public const string PATH = "user/updatedeviceinfo";

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise SendRequest(string adjustId, string android_id, string gps_adid, string idfa, string idfv, bool withIndicator)
        {
            BackendUserDeviceInfo request = new()
            {
                adjustId = adjustId,
                android_id = android_id,
                gps_adid = gps_adid,
                idfa = idfa,
                idfv = idfv
            };
            return SendRequest(request, withIndicator, LogExceptionHandler);
        }
    }
}
