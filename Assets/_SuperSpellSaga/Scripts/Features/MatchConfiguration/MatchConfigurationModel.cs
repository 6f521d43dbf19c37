/*
 * Holds a match's setup as plain settable properties: the game mode, a match id string and the
 * participant list. Nothing is checked when they are assigned.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using System;
using System.Collections.Generic;


namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration
{
    public class MatchConfigurationModel : IMatchConfigurationModel
    {
        #region Properties
        /// <summary>
        /// True as soon as any game mode is assigned, even if MatchId or MatchParticipants are
        /// still null.
        /// </summary>
        public Boolean IsConfigured { get { return GameMode != null; } }

        public IGameMode GameMode { get; set; }

        public String MatchId { get; set; }

        public List< IMatchParticipant > MatchParticipants { get; set; }
        #endregion
    }
}
