/*
 * Reacts to a new Facebook id, which is empty when logged out. It always announces the id through
 * FacebookIdUpdatedSignal, then stores it on the current user's FriendObject and sends the public
 * profile to the backend only when it differs from the stored value.
 */
#region Using Statements

using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Facebook;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

#endregion


namespace Assets._SuperSpellSaga.Scripts.Facebook
{
    public class UpdateFacebookIdCommand : ICommand<string>
    {
        #region Fields

        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(UpdateFacebookIdCommand));

        #endregion


        #region Methods

        public void Execute(string facebookId)
        {
            LOGGER.LogInfo("Checking Facebook ID! " + facebookId);

            GlobalContext.GetSignal<FacebookIdUpdatedSignal>().Dispatch(facebookId);
            User user = GlobalContext.GetModel<IGameState>().User;

            // Example: a stored null and an incoming "" differ, so the empty id is saved and sent;
            // a stored "" and an incoming "" match, so nothing is sent.
            if (user.FriendObject.FacebookId != null && user.FriendObject.FacebookId == facebookId)
            {
                return;
            }

            LOGGER.LogInfo("Updating Facebook ID!");

            user.FriendObject.FacebookId = facebookId;

            UpdatePublicProfileBackendRequest.SendRequest(user.FriendObject);
        }
        #endregion
    }
}
