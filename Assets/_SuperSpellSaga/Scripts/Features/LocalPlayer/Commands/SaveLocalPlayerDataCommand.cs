/*
 * Writes the whole local User to local storage: Execute serializes GameState.User with
 * User.Serializer and stores the bytes under the key given at construction.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Persistence.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Commands
{
    public class SaveLocalPlayerDataCommand : ICommand
    {
        private readonly string playerDataKey;
        private readonly GameState playerModel;

        public SaveLocalPlayerDataCommand(GameState playerModel, string playerDataKey)
        {
            this.playerDataKey = playerDataKey;
            this.playerModel = playerModel;
        }

        public void Execute()
        {
            // The user is serialized at the moment Execute runs, so the saved bytes include every
            // change made to the user before the save signal fired.
            byte[] localPlayerBytes = new User.Serializer().Serialize(playerModel.User);

            GlobalContext.GetService<ILocalStorageWriter>().SetBytes(playerDataKey, localPlayerBytes);

            Debug.Log("[SaveLocalPlayerDataCommand] Local player data saved!");
        }
    }
}
