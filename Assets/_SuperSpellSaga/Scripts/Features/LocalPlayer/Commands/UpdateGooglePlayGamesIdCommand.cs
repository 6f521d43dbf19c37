/*
 * Fills in the account's GoogleId when it is empty. It logs in to the native game services, copies
 * their UserId into Account.GoogleId and sends the account to the backend. An existing GoogleId
 * ends the command before any login.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Native;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Commands
{
    public class UpdateGooglePlayGamesIdCommand : ICommand
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(UpdateGooglePlayGamesIdCommand));

        /// <summary>
        /// Kept in a field so the login callback updates the same user that Execute read.
        /// </summary>
        private User playerProfile;

        public void Execute()
        {
            LOGGER.LogInfo("Checking PlayGames ID!");
            playerProfile = GlobalContext.GetModel<IGameState>().User;
            if (!string.IsNullOrEmpty(playerProfile.Account.GoogleId))
                return;

            GlobalContext.GetService<IGameServices>().LoginToGameServices()
                .Then(() =>
                {
                    LOGGER.LogInfo("Updating PlayGames ID!");
                    string nativeUserId = GlobalContext.GetService<IGameServices>().UserId;
                    playerProfile.Account.GoogleId = nativeUserId;
                    UpdateUserAccountBackendRequest.SendRequest(playerProfile.Account);
                });
        }
    }
}
