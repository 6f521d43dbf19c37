using System;

namespace Assets._SuperSpellSaga.Scripts.KTplay.Interface
{
	public interface IKTplayController
    {
        /// <summary>
        /// Called when KTPlay login status is update
        /// param name = true => login success else fail
        /// </summary>
        event Action<bool> OnLoginStatusChanged;

        /// <summary>
        /// Called when KTPlay service availability is update
        /// param name = true => available else unavailable
        /// </summary>
        event Action<bool> OnAvailabilityChanged;

        /// <summary>
        /// These events are raised when the overlay view appears or disappears and when it starts
        /// or stops sound, so the game can pause and resume.
        /// </summary>
        event Action OnViewAppeared;
        event Action OnViewDisappeared;
        event Action OnStartSound;
        event Action OnStopSound;
        /// <summary>
        /// The argument carries the new activity status.
        /// </summary>
        event Action<bool> OnActivityStatusChanged;

        /// <summary>
        /// Determines whether [is enabled].
        /// </summary>
        /// <returns></returns>
		bool IsEnabled();

        /// <summary>
        /// Determines whether [is showing].
        /// </summary>
        /// <returns></returns>
		bool IsShowing();

        /// <summary>
        /// Determines whether [is logged in].
        /// </summary>
        /// <returns></returns>
		bool IsLoggedIn();

        /// <summary>
        /// Logins the specified user identifier.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
		void Login(string userId);

        /// <summary>
        /// Sets the name of the player.
        /// </summary>
        /// <param name="playerName">The model name.</param>
		void SetPlayerName(string playerName);

        /// <summary>
        /// Sets the language.
        /// </summary>
        /// <param name="preferredLanguage">The preferred language.</param>
        /// <param name="alternateLanguage">The alternate language.</param>
        /// <returns></returns>
		bool SetLanguage(string preferredLanguage, string alternateLanguage);

        /// <summary>
        /// Sets the notification enabled.
        /// </summary>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
		void SetNotificationEnabled(bool enabled);

        /// <summary>
        /// Shows this instance.
        /// </summary>
		void Show();

        /// <summary>
        /// Hides this instance.
        /// </summary>
		void Hide();
    }
}
