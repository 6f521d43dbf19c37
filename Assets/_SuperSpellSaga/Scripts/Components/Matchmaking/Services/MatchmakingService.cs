/*
 * Reads the local player's name, elo and hero data from the global game state and database models,
 * and builds an ArenaMatchRoomInfo for a chosen game mode. Every call fetches the models again
 * from GlobalContext, so results follow whichever hero is active at that moment.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Services
{
    public class MatchmakingService : IService
    {
        public string GetPlayerName()
        {
            var localPlayerInformation = GlobalContext.GetModel<IGameState>();
            return localPlayerInformation.PlayerName;
        }

        public ObscuredInt GetLocalPlayerElo()
        {
            var localPlayerInformation = GlobalContext.GetModel<IGameState>();
            return localPlayerInformation.User.HeroStorage.ActiveHero.Elo;
        }

        /// <summary>
        /// The object initializer runs after the constructor, so GameModeId is written a second
        /// time with the same id. PlayerLifeTime 1000 becomes the room's PlayerTtl. The seed from
        /// RandomGenerator is cast to int, and power level is cast to float.
        /// </summary>
        public ArenaMatchRoomInfo CreateRoomInfo(IGameMode gameMode)
        {
            var gameDatabase = GlobalContext.GetModel<GameDatabaseModel>().Database;
            var user = GlobalContext.GetModel<IGameState>().User;

            return new ArenaMatchRoomInfo(gameMode)
            {
                Seed = (int)GlobalContext.GetService<RandomGenerator>().GenerateSeed(),
                PlayerLifeTime = 1000,
                Elo = user.HeroStorage.ActiveHero.Elo,
                SkillElo = user.HeroStorage.ActiveHero.SkillElo,
                AreaIndex = (int)gameDatabase.GetAreaIndex(user.AreaDefinitionId.Value),
                CharacterAreaIndex = (int)gameDatabase.GetCharacterAreaIndex((int)user.HeroStorage.ActiveHero.Definition.Id),
                GameModeId = (int)gameMode.Id,
                PowerLevel = (float)user.PowerLevel
            };
        }
    }
}
