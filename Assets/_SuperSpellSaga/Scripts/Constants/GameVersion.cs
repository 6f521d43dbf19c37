using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Constants
{
    public static class GameVersion
    {
        public const string TutorialVersion = "0.1";

        public static string PhotonVersion
        {
            get
            {
                var environment = "_dev";

#if PRODUCTION || PRODUCTION_TEST || PHASE_OUT
            environment = "_live";
#endif

                return Application.version + environment;
            }
        }

        public static string RateVersion
        {
            get { return Application.version; }
        }
        public static string ReplayVersion
        {
            get { return Application.version; }
        }
    }
}
