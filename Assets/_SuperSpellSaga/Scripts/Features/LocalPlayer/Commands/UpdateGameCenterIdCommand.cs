/*
 * Fills in the account's AppleId from the native game services user id when it is empty, then
 * sends the updated account to the backend. An AppleId that is already set ends the command before
 * any game-services login.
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
    public class UpdateGameCenterIdCommand : ICommand
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(UpdateGameCenterIdCommand));

        /// <summary>
        /// Kept in a field so the login callback updates the same user that Execute read.
        /// </summary>
        private User playerProfile;

        public void Execute()
        {
            LOGGER.LogInfo("Checking GameCenter ID!");
            playerProfile = GlobalContext.GetModel<IGameState>().User;
            if (!string.IsNullOrEmpty(playerProfile.Account.AppleId))
                return;

            GlobalContext.GetService<IGameServices>().LoginToGameServices()
                .Then(() =>
                {
                    LOGGER.LogInfo("Updating GameCenter ID!");
                    string nativeUserId = GlobalContext.GetService<IGameServices>().UserId;
                    playerProfile.Account.AppleId = nativeUserId;
                    UpdateUserAccountBackendRequest.SendRequest(playerProfile.Account);
                });
        }
    }
}
