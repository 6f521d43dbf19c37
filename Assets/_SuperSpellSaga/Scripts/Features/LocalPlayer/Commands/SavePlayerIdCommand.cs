/*
 * Stores a PlayerId in local storage by serializing it with PlayerId.Serializer under the key
 * passed at construction. LoadLocalPlayerDataCommand uses the same serializer to read a stored id
 * back.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Persistence.api;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Commands
{
    public class SavePlayerIdCommand : ICommand<PlayerId>
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SavePlayerIdCommand));

        private readonly string playerIdKey;

        public SavePlayerIdCommand(string playerIdKey)
        {
            this.playerIdKey = playerIdKey;
        }

        public void Execute(PlayerId playerId)
        {
            // When this key matches the one the load command checks, the next start logs in with
            // this id directly.
            byte[] playerIdBytes = new PlayerId.Serializer().Serialize(playerId);
            GlobalContext.GetService<ILocalStorageWriter>().SetBytes(playerIdKey, playerIdBytes);
            LOGGER.LogInfo("PlayerId '{0}' saved under '{1}'!", playerId, playerIdKey);
        }
    }
}
