/*
 * Device and advertising identifiers for the user. The class is not marked serializable.
 */
namespace Assets._SuperSpellSaga.Scripts.Network.Data {
    public class BackendUserDeviceInfo {

        public string adjustId;
        public string idfa;
        public string idfv;
        public string android_id;
        public string gps_adid;
        
    }
}
