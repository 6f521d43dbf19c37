/*
 * Log payload that shares a spell deck together with hero and skin definition ids. The binary
 * layout is the hero id, then the skin id, then the cards, written by an enumerable serializer
 * built on ISpellCardSerializer.
 */
using System.Collections.Generic;
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.CardDeck;
using UnityUtilities.Persistence.Serializers.api;
using UnityUtilities.Persistence.Serializers.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities
{
    public class SpellDeckClanLogMessage : IClanLogMessage
    {
        public EClanLogTypes Type => EClanLogTypes.SpellDeck;

        public ISpellCardDeck Deck { get; set; }

        public int HeroDefinitionId { get; set; }

        public int SkinDefinitionId { get; set; }

        public SpellDeckClanLogMessage(int heroDefinitionId, int skinDefinitionId, ISpellCardDeck deck)
        {
            HeroDefinitionId = heroDefinitionId;
            SkinDefinitionId = skinDefinitionId;
            Deck = deck;
        }

        public class Serializer : ISerializer<SpellDeckClanLogMessage>
        {
            /// <summary>
            /// Built once per Serializer and reused for every deck.
            /// </summary>
            private readonly IEnumerableSerializer<ISpellCard> deckSerializer;

            public Serializer()
            {
                deckSerializer = new IEnumerableSerializer<ISpellCard>(new ISpellCardSerializer());
            }

            public void Serialize(BinaryWriter writer, SpellDeckClanLogMessage value)
            {
                writer.Write(value.HeroDefinitionId);
                writer.Write(value.SkinDefinitionId);

                // The deck is passed where an enumerable of cards is expected, so ISpellCardDeck
                // must be usable as IEnumerable<ISpellCard>.
                deckSerializer.Serialize(writer, value.Deck);
            }

            public SpellDeckClanLogMessage Deserialize(BinaryReader reader)
            {
                // Reads in the order Serialize wrote: two four-byte ids, then the cards.
                int heroDefinitionId = reader.ReadInt32();
                int skinDefinitionId = reader.ReadInt32();
                IEnumerable<ISpellCard> spellCards = deckSerializer.Deserialize(reader);

                // The cards are wrapped in a new SpellCardDeck, so a round trip always yields that
                // concrete type, whatever deck type was written.
                return new SpellDeckClanLogMessage(heroDefinitionId, skinDefinitionId, new SpellCardDeck(spellCards));
            }
        }
    }
}
