/*
 * Builds the SuperSpellPlayer for a configured bot opponent. It picks a bot definition, falling
 * back to one chosen for the local player. It also picks a name, falling back to a random database
 * name, and a skin, then stores them with the config values in a BotPlayerProfile. Maximum health
 * comes from the match category's power level for strong bots and from the hero level otherwise.
 * Starting health is reduced by MatchStartDamage. Finally it dispatches AttachBotToPlayerSignal,
 * which BotConfig routes to AttachBotToPlayerCommand.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.CardDeck;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.GameData.Bots;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets._SuperSpellSaga.Scripts.Features.BotSystem.Entities
{
    public class BotMatchParticipant : IMatchParticipant
    {
        private readonly bool isLocalPlayer;
        private readonly BotConfig config;

        /// <summary>
        /// This stays null until Create runs.
        /// </summary>
        public IPlayerProfile PlayerProfile { get; private set; }

        /// <summary>
        /// Every bot participant reports the same fixed id, ResultMatchPlayerId mirrors it, and
        /// UpdateResultMatchPlayerId ignores updates.
        /// </summary>
        public int MatchPlayerId => 777;
        public int ResultMatchPlayerId => MatchPlayerId;

        public string BotName => config.BotName;
        public string BotNameKey => (string)config.BotDefinition.BotCharacter.Details.CharacterName;

        /// <summary>
        /// Plain data that a caller fills in before Create. Only BotDefinition, BotName and Skin
        /// may be left null, because Create supplies fallbacks for them.
        /// </summary>
        public class BotConfig
        {
            public BotDefinition BotDefinition;
            public string BotName;
            public int BotPowerElo;
            public int BotSkillElo;
            public int EloModifier;
            public int AreaId;
            public float OpponentPowerLevel;
            public int HeroLevel;
            public SkinDefinition Skin;
            public ISpellCardDeck Deck { get; set; }
            public float MatchStartDamage;
            public float BotHandicapAdjustment;
            public int Seed;
            public bool IsStrongBot;
            public float ChattinessMultiplier;
        }

        public BotMatchParticipant(bool isLocalPlayer, BotConfig config)
        {
            this.isLocalPlayer = isLocalPlayer;
            this.config = config;
        }

        public SuperSpellPlayer Create()
        {
            var botDefinition = config.BotDefinition;
            // A null definition is replaced by the bot service's pick for the local player before
            // any of its fields are read.
            if (botDefinition == null)
            {
                var botDefintionService = GlobalContext.GetService<BotDefintionService>();
                botDefinition = botDefintionService.GetAppropriateBotForLocalPlayer();
            }
            
            var gameDatabaseModel = GlobalContext.GetModel<GameDatabaseModel>();
            GameDatabase gameDatabase = gameDatabaseModel.Database;
            BotDatabase botDatabase = gameDatabase.BotDatabase;
            ObscuredString botName = config.BotName;

            // Random.Range with int arguments excludes the upper bound, so the pick is drawn from
            // the list's own indices.
            if (string.IsNullOrEmpty(botName))
                botName = botDatabase.ArenaBotFallbackNames[Random.Range(0, botDatabase.ArenaBotFallbackNames.Count)];

            // The skin comes from the config when one is given. Otherwise it is a random hero skin
            // of the definition, chosen with the strong-bot flag.
            PlayerProfile = new BotPlayerProfile
            {
                CharacterLevel = config.HeroLevel,
                CharacterDefinitionId = botDefinition!.BotCharacter!.Id,
                Elo = config.BotSkillElo,
                PlayerName = botName,
                Deck = config.Deck,
                BotDefinition = botDefinition,
                AreaId = config.AreaId,
                SkinId = config.Skin != null ? config.Skin.Id : botDefinition.GetRandomHeroSkin(config.IsStrongBot).Id,
                Seed = config.Seed,
                HandicapAdjustment = config.BotHandicapAdjustment,
                ChattinessMultiplier = config.ChattinessMultiplier,
            };

            Debug.Log($"[BotMatchParticipant]: Bot Level {PlayerProfile.CharacterLevel}, Elo: {PlayerProfile.Elo}, HandicapAdjust:{config.BotHandicapAdjustment}");
            
// For example, a strong bot with BotPowerElo 1500 takes BotPowerLevel from the match category for
// 1500. A normal bot with HeroLevel 7 uses 7.
float level = config.IsStrongBot 
    ? (float)gameDatabase.MatchCategoryDatabase.GetMatchCategory((ObscuredInt)config.BotPowerElo).BotPowerLevel
    : PlayerProfile.CharacterLevel;
            
            // This value becomes MaxHitPoints and is never reduced by the start damage.
            ObscuredInt health = botDefinition.BotCharacter.GetHealthPoints(level);
            
            int previewHealth = (int)health;
            // With health 1000 and MatchStartDamage 0.25, starting hit points are RoundToInt(1000
            // × 0.75) = 750. A damage of 0 or less leaves them at 1000.
            if (config.MatchStartDamage > 0f)
            {
                previewHealth = Mathf.RoundToInt((int)health * (1f - config.MatchStartDamage));
            }

            var player = new SuperSpellPlayer(new SuperSpellPlayer.Config
            {
                IsLocalPlayer = isLocalPlayer,
                Participant = this,
                Character = botDefinition.BotCharacter,
                Seed = config.Seed,
                HitPoints = previewHealth,
                MaxHitPoints = health
            });
            // The signal is dispatched only after the player exists, so the attach command can
            // register a controller for this exact instance.
            GlobalContext.GetSignal<AttachBotToPlayerSignal>().Dispatch(player, botDefinition);

            return player;
        }

        /// <summary>
        /// This does nothing because the id above is fixed.
        /// </summary>
        public void UpdateResultMatchPlayerId(int newMatchPlayerId) {}
    }
}
