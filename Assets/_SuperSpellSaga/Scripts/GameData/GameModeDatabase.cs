/*
 * Holds the serialized game mode definitions and a default match result definition. It finds a
 * game mode by match type or by numeric id, using linear scans that return the first match or
 * null.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.GameData
{
    [Serializable]
    public class GameModeDatabase
    {
        [SerializeField] private List<AGameModeDefinition> gameModes;
        [SerializeField] private MatchResultDefinition defaultResultDefinition;

        public List<AGameModeDefinition> GameModes => gameModes;
        public MatchResultDefinition DefaultResultDefinition => defaultResultDefinition;

        /// <summary>
        /// The first definition in list order whose MatchType equals the argument wins, so later
        /// duplicates are ignored.
        /// </summary>
        public IGameMode GetGameMode(EMatchTypes matchType)
        {
            foreach (var gameMode in gameModes)
            {
                if (gameMode.MatchType == matchType)
                {
                    return gameMode;
                }
            }
            return null;
        }

        public IGameMode GetGameMode(int id)
        {
            foreach (var gameMode in gameModes)
            {
                // Id is cast to int before the comparison, so callers pass the numeric value of
                // the id rather than the typed id.
                if ((int)gameMode.Id == id)
                {
                    return gameMode;
                }
            }
            return null;
        }
    }
}
