/*
 * Holds the profile of a bot opponent behind IPlayerProfile. Clan, tag, player type and hero id
 * are fixed bot values with no setters. The remaining profile fields and the bot-only data
 * (definition, seed, handicap and chattiness) are plain settable properties, filled in by whoever
 * creates the bot.
 */
using CodeStage.AntiCheat.ObscuredTypes;

using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
    public class BotPlayerProfile : IPlayerProfile
    {
		public PlayerId PlayerId { get; set; }
		public string PlayerName { get; set; }
		/// <summary>
		/// Every bot shares the NoClanInfo singleton instead of holding its own clan.
		/// </summary>
		public IClanInfo ClanInfo => NoClanInfo.Instance;
		public string PlayerTag => "Bot";
		public EPlayerTypes PlayerType => EPlayerTypes.Bot;
		public ObscuredInt Elo { get; set; }
		public ObscuredString HeroId => "Bot";
		public ObscuredInt CharacterDefinitionId { get; set; }
		public ObscuredInt SkinId { get; set; }
		public ObscuredInt CharacterLevel { get; set; }
		public ObscuredInt AreaId { get; set; }
		public ISpellCardDeck Deck { get; set; }

		#region Custom BotPlayerProfile Properties

		public BotDefinition BotDefinition { get; set; }

		public int Seed { get; set; }

		public ObscuredFloat HandicapAdjustment { get; set; }
		public ObscuredFloat ChattinessMultiplier { get; set; }

		#endregion
    }
}
