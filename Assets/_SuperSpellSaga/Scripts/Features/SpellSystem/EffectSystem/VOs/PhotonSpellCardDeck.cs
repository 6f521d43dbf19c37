/*
 * Makes a spell card deck readable and writable as binary. The serializer writes the card count as
 * an int, then each card through PhotonSpellCard.Serializer. Deserialize reads the count, then
 * reads that many cards and adds them in stream order.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.CardDeck;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
    public class PhotonSpellCardDeck : SpellCardDeck
    {
        public class Serializer : ISerializer<PhotonSpellCardDeck>
		{
			PhotonSpellCard.Serializer spellSerializer;

			public Serializer()
			{
				spellSerializer = new PhotonSpellCard.Serializer();
			}

			public void Serialize(System.IO.BinaryWriter writer, PhotonSpellCardDeck value)
			{
				writer.Write(value.Count);

				foreach (var card in value)
				{
					// Each card must be a PhotonSpellCard: for any other ISpellCard the as-cast
					// yields null, which the card serializer cannot read fields from.
					spellSerializer.Serialize(writer, card as PhotonSpellCard);
				}			
			}

			public PhotonSpellCardDeck Deserialize(System.IO.BinaryReader reader)
			{
				var deck = new PhotonSpellCardDeck();

				var deckCount = reader.ReadInt32();
				for (var i = 0; i < deckCount; i++)
				{
					var card = spellSerializer.Deserialize(reader);
					
					deck.Add(card);
				}

				return deck;
			}
		}
    }
}
