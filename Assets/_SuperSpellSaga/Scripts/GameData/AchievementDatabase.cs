/*
 * Holds a serialized list of player stat definitions and finds one by its stat type.
 */
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.GameData
{
    [Serializable]
    public class AchievementDatabase
    {
        [SerializeField] private List<PlayerStatDefinition> playerStats;
        public List<PlayerStatDefinition> PlayerStats => playerStats;

        /// <summary>
        /// Scans the list in order and returns the first definition whose Type matches. A later
        /// definition with the same type is never reached, and null is returned when nothing
        /// matches.
        /// </summary>
        public PlayerStatDefinition GetDefinition(EPlayerStatTypes type)
        {
            foreach(var stat in playerStats)
            {
                if(stat.Type == type)
                {
                    return stat;
                }
            }
            return null;
        }
    }
}
