/*
 * Holds a serialized table of twelve endgame seasons, one per month, and looks a season up by its
 * calendar month number. Each season definition carries a name and a month value.
 */
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Definitions
{
    [Serializable]
    public class EndgameDatabase
    {
        /// <summary>
        /// With one named field per month, each season appears as its own entry in the Unity
        /// inspector.
        /// </summary>
        [Serializable]
        private class EndgameSeasons {
            public EndgameSeasonDefinition January;
            public EndgameSeasonDefinition February;
            public EndgameSeasonDefinition March;
            public EndgameSeasonDefinition April;
            public EndgameSeasonDefinition May;
            public EndgameSeasonDefinition June;
            public EndgameSeasonDefinition July;
            public EndgameSeasonDefinition August;
            public EndgameSeasonDefinition September;
            public EndgameSeasonDefinition October;
            public EndgameSeasonDefinition November;
            public EndgameSeasonDefinition December;
        }

        [SerializeField]
        private EndgameSeasons endgameSeasons;

        /// <summary>
        /// Months 1 to 12 map to January through December. Any other value, such as 0 or 13, falls
        /// through to January's definition instead of failing the lookup.
        /// </summary>
        public EndgameSeasonDefinition GetSeason(int month) {
            switch (month) {
            case 1:
                return endgameSeasons.January;
            case 2:
                return endgameSeasons.February;
            case 3:
                return endgameSeasons.March;
            case 4:
                return endgameSeasons.April;
            case 5:
                return endgameSeasons.May;
            case 6:
                return endgameSeasons.June;
            case 7:
                return endgameSeasons.July;
            case 8:
                return endgameSeasons.August;
            case 9:
                return endgameSeasons.September;
            case 10:
                return endgameSeasons.October;
            case 11:
                return endgameSeasons.November;
            case 12:
                return endgameSeasons.December;
            default:
                return endgameSeasons.January;
            }
        }
    }

    /// <summary>
    /// The Month value here is plain data. GetSeason picks a season by which field holds it, not by
    /// this number, so the two are never checked against each other.
    /// </summary>
    [Serializable]
    public class EndgameSeasonDefinition
    {
        [SerializeField]
        private string seasonName;

        [SerializeField]
        private int month;
        
        public string SeasonName => seasonName;

        public int Month => month;
    }
}
