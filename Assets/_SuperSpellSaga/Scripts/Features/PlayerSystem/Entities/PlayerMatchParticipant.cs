/*
 * Holds a match participant's seed, local flag, profile and ids, and builds the SuperSpellPlayer
 * for the match. Create looks up the profile's character in the game database and derives
 * hitpoints from the character level.
 */
using Assets._SuperSpellSaga.Scripts.Actors.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets._SuperSpellSaga.Scripts.Features.Character.SpriteAnimator;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities
{
    public class PlayerMatchParticipant : IMatchParticipant
    {
        private readonly bool isLocalPlayer;
        private readonly ObscuredInt seed;

        public IPlayerProfile PlayerProfile
        {
            get;
            private set;
        }
        /// <summary>
        /// Set once from the actor number passed to the constructor.
        /// </summary>
        public int MatchPlayerId
        {
            get;
            private set;
        }

        /// <summary>
        /// Starts equal to MatchPlayerId and changes only through UpdateResultMatchPlayerId.
        /// </summary>
        public int ResultMatchPlayerId
        {
            get;
            private set;
        }

        public PlayerMatchParticipant(int actorNr, ObscuredInt seed, bool isLocalPlayer, IPlayerProfile profile)
        {
            this.MatchPlayerId = actorNr;
            this.ResultMatchPlayerId = this.MatchPlayerId;
            this.seed = seed;
            this.isLocalPlayer = isLocalPlayer;
            this.PlayerProfile = profile;
        }

        /// <summary>
        /// Each call builds a new player. HitPoints and MaxHitPoints get the same value, so the
        /// player starts at full health for the profile's character level.
        /// </summary>
        public virtual SuperSpellPlayer Create()
        {
            CharacterDefinition characterDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.CharacterDatabase.GetCharacter(PlayerProfile.CharacterDefinitionId);
            var hitPoints = characterDefinition.GetHealthPoints(PlayerProfile.CharacterLevel);
            var config = new SuperSpellPlayer.Config()
            {
                IsLocalPlayer = isLocalPlayer,
                Participant = this,
                Character = characterDefinition,
                Seed = seed,
                HitPoints = hitPoints,
                MaxHitPoints = hitPoints
            };
            SuperSpellPlayer player = new SuperSpellPlayer(config);
            return player;
        }

        public void UpdateResultMatchPlayerId(int newMatchPlayerId)
        {
            ResultMatchPlayerId = newMatchPlayerId;
        }
    }
}
