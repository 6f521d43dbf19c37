using System;
using RSG;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Native
{
    /// <summary>
    /// The platform's game services (Google Play Games / Game Center). No such service can be
    /// reached here, so the player is never signed in: sign-in rejects, achievements are not
    /// reported and the achievement dialog closes at once.
    /// </summary>
    public class UnityGameServicesPlugin : IGameServices
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(UnityGameServicesPlugin));

        public bool IsLoggedIn => false;

        public string UserId => null;

        public string UserName => null;

        public void Init()
        {
            LOGGER.LogInfo("No game services available on this platform.");
        }

        public IPromise LoginToGameServices(bool forced = false)
        {
            return Promise.Rejected(new Exception("Game services are not available."));
        }

        public IPromise LogoutOfGameServices()
        {
            // There is never a session to end.
            return Promise.Resolved();
        }

        public void ResetLoginPromise()
        {
        }

        public void UpdateAchievment(string achievementId, double percentageCompleted)
        {
        }

        public void ShowNativeAchievementDialog(Action<bool> closeCallback, bool forceLogin = false)
        {
            if (closeCallback != null)
            {
                closeCallback(false);
            }
        }
    }
}
