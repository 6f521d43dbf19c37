/*
 * Builds a tutorial bot player with fixed stats taken only from a BotDefinition. It generates a
 * player id and turns each deck spell into a SimpleSpellCard created with 1. The profile gets
 * level 1, Elo 0, the localized character name and a random non-strong skin. Current and maximum
 * hit points both equal the definition's Hitpoints, and the player is never local and uses seed 0.
 * Like the regular bot participant, it ends by dispatching AttachBotToPlayerSignal so a controller
 * is attached.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.CardDeck;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.BotSystem.Entities
{
    public class TutorialBotMatchParticipant : IMatchParticipant
    {
        private readonly BotDefinition botDefinition;

        /// <summary>
        /// It uses the same fixed id as BotMatchParticipant, and result id updates are ignored.
        /// </summary>
        public int MatchPlayerId => 777;
        public int ResultMatchPlayerId => MatchPlayerId;
        public IPlayerProfile PlayerProfile { get; private set; }

        public TutorialBotMatchParticipant(BotDefinition botDefinition)
        {
            this.botDefinition = botDefinition;
        }

        public SuperSpellPlayer Create()
        {
            var playerIdGenerator = GlobalContext.GetService<PlayerIdGenerator>();
            // Unlike BotMatchParticipant, the tutorial bot's profile gets a generated PlayerId.
            var botId = playerIdGenerator.GenerateId();

            var deck = new SpellCardDeck();
            // Each entry of the definition's deck becomes one card, so duplicate spells stay
            // separate cards.
            foreach (var spell in botDefinition.Deck)
            {
                deck.Add(new SimpleSpellCard(1, spell));
            }

            PlayerProfile = new BotPlayerProfile
            {
                CharacterLevel = 1,
                CharacterDefinitionId = botDefinition.BotCharacter.Id,
                Elo = 0,
                PlayerId = botId,
                PlayerName = GlobalContext.GetService<LocalizationService>().GetText(botDefinition.BotCharacter.Details.CharacterName),
                Deck = deck,
                BotDefinition = botDefinition,
                SkinId = botDefinition.GetRandomHeroSkin(false).Id
            };

            // Hit points start full, so no start damage applies to the tutorial bot.
            var player = new SuperSpellPlayer(new SuperSpellPlayer.Config
            {
                IsLocalPlayer = false,
                Participant = this,
                Character = botDefinition.BotCharacter,
                Seed = 0,
                HitPoints = (int)botDefinition.Hitpoints,
                MaxHitPoints = (int)botDefinition.Hitpoints
            });
            GlobalContext.GetSignal<AttachBotToPlayerSignal>().Dispatch(player, botDefinition);

            return player;
        }

        public void UpdateResultMatchPlayerId(int newMatchPlayerId) {}
    }
}
