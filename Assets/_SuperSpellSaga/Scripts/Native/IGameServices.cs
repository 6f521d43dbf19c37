/*
 * The contract for the platform's game services: login state and user identity, login and logout
 * that return promises, achievement progress updates, and the native achievements screen with an
 * optional close callback.
 */
using System;
using GameUtilities.Communication.Services.api;
using RSG;

namespace Assets._SuperSpellSaga.Scripts.Native
{
    /// <summary>
    /// The platform's game services (sign-in and achievements).
    /// </summary>
    public interface IGameServices : IService
    {
        bool IsLoggedIn { get; }

        string UserId { get; }

        string UserName { get; }

        IPromise LoginToGameServices(bool forced = false);

        IPromise LogoutOfGameServices();

        void ResetLoginPromise();

        void UpdateAchievment(string achievementId, double percentageCompleted);

        void ShowNativeAchievementDialog(Action<bool> closeCallback = null, bool forceLogin = false);
    }
}
