/*
 * Participant backed by a recorded replay profile; its match player ID and profile come straight
 * from that profile. Create looks up the character in the game database by the profile's character
 * definition ID. It then builds a SuperSpellPlayer using the recorded seed and starting hit
 * points. ResultMatchPlayerId always equals MatchPlayerId, because UpdateResultMatchPlayerId does
 * nothing.
 */
using Assets._SuperSpellSaga.Scripts.Configs.Models;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Replays;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants
{
    public class ReplayMatchParticipant : IMatchParticipant
    {
        private readonly bool isLocalPlayer;
        private readonly ReplayPlayerProfile playerProfile;

        public int MatchPlayerId
        {
            get { return playerProfile.MatchPlayerId; }
        }
        
        public int ResultMatchPlayerId
        {
            get { return MatchPlayerId; }
        }
        
        public IPlayerProfile PlayerProfile
        {
            get { return playerProfile; }
        }

        /// <summary>
        /// isLocalPlayer is fixed at construction and passed into every player this participant
        /// creates.
        /// </summary>
        public ReplayMatchParticipant(ReplayPlayerProfile playerProfile, bool isLocalPlayer)
        {
            this.isLocalPlayer = isLocalPlayer;
            this.playerProfile = playerProfile;
        }
        
        public SuperSpellPlayer Create()
        {
            var model = GlobalContext.GetModel<GameDatabaseModel>();
            // The database lookup runs again on each Create call; an ID missing from the database
            // is passed on as whatever GetCharacter returns.
            var character = model.Database.CharacterDatabase.GetCharacter(PlayerProfile.CharacterDefinitionId);
            
            return new SuperSpellPlayer(
                new SuperSpellPlayer.Config
                {
                    IsLocalPlayer = isLocalPlayer,
                    Participant = this,
                    Character = character,
                    Seed = playerProfile.Seed,
                    HitPoints = playerProfile.StartHitPoints,
                    MaxHitPoints = playerProfile.StartMaxHitPoints
                }
            );
        }

        /// <summary>
        /// Empty, so the result ID cannot be changed for replay participants.
        /// </summary>
        public void UpdateResultMatchPlayerId(int newMatchPlayerId)
        {
        }
    }
}
