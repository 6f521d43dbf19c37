#region Using Statements

using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

#endregion


namespace Assets._SuperSpellSaga.Scripts.Facebook
{
    /// <summary>
    /// Starts a Facebook login. The outcome reaches the game through UpdateFacebookIdSignal; a
    /// failed or cancelled login is only logged.
    /// </summary>
    public class FacebookLoginCommand : ICommand
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(FacebookLoginCommand));

        public void Execute()
        {
            GlobalContext.GetService<FacebookService>()
                .Login()
                .Catch(exception => LOGGER.LogWarning("Facebook login failed: {0}", exception.Message));
        }
    }
}
