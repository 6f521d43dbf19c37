/*
 * Holds a human player's profile and converts it to and from a binary stream. The nested
 * Serializer writes the fields in a fixed order and Deserialize reads them back in exactly that
 * order, so any change must be made on both sides together. The deck lives in a private field that
 * only the constructor and the nested serializer set. PlayerType is fixed to Human and is not
 * written to the stream.
 */
using System;
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine.Timeline;
using UnityUtilities.Attributes;
using UnityUtilities.Attributes.impl;
using UnityUtilities.Persistence;
using UnityUtilities.Persistence.Serializers;
using UnityUtilities.Persistence.Serializers.api;
using UtilityTester.CardDeckSystem.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
    [Serializable]
    public class PhotonPlayerProfile : IPlayerProfile
    {
        #region Properties

        public PlayerId PlayerId { get; set; }
        public string PlayerName { get; set; }
        public string PlayerTag { get; set; }
        public IClanInfo ClanInfo { get; set; }
        public EPlayerTypes PlayerType => EPlayerTypes.Human;
        public ObscuredInt Elo { get; set; }
        public ObscuredString HeroId { get; set; }
        public ObscuredInt CharacterDefinitionId { get; set; }
        public ObscuredInt SkinId { get; set; }
        public ObscuredInt CharacterLevel { get; set; }
        public ObscuredInt AreaId { get; set; }
        public ISpellCardDeck Deck => deck;

        #endregion

        /// <summary>
        /// Deck reads this field; Deserialize fills it through its object initializer, which the
        /// nested class may do with a private member.
        /// </summary>
        private PhotonSpellCardDeck deck;

        public PhotonPlayerProfile(PhotonSpellCardDeck deck)
        {
            this.deck = deck;
        }

        public class Serializer : ISerializer<PhotonPlayerProfile>
        {
            private readonly ISerializer<PlayerId> playerIdSerializer;
            private readonly ISerializer<PhotonSpellCardDeck> deckSerializer;
            private readonly ISerializer<IClanInfo> clanSerializer;

            /// <summary>
            /// The sub-serializers are created once per Serializer and reused for every profile it
            /// handles.
            /// </summary>
            public Serializer()
            {
                playerIdSerializer = new PlayerId.Serializer();
                deckSerializer = new PhotonSpellCardDeck.Serializer();
                clanSerializer = new ClanInfoSerializer();
            }

            public void Serialize(BinaryWriter writer, PhotonPlayerProfile value)
            {
                playerIdSerializer.Serialize(writer, value.PlayerId);
                // BinaryWriter.Write(string) throws on null, so PlayerName and PlayerTag must be
                // set before serializing.
                writer.Write(value.PlayerName);
                writer.Write(value.PlayerTag);
                // These obscured ints are read back with ReadInt32, so they must keep being
                // written as 32-bit ints.
                writer.Write(value.Elo);
                writer.Write(value.HeroId);
                writer.Write(value.CharacterDefinitionId);
                writer.Write(value.SkinId);
                writer.Write(value.CharacterLevel);
                writer.Write(value.AreaId);

                // Deck, then clan info, end the record; Deserialize reads them in this same order
                // after AreaId.
                deckSerializer.Serialize(writer, value.deck);
                clanSerializer.Serialize(writer, value.ClanInfo);
            }

            public PhotonPlayerProfile Deserialize(BinaryReader reader)
            {
                // The constructor gets null, and the initializer then overwrites the deck field
                // with the deck read from the stream.
                return new PhotonPlayerProfile(null)
                {
                    PlayerId = playerIdSerializer.Deserialize(reader),
                    PlayerName = reader.ReadString(),
                    PlayerTag = reader.ReadString(),
                    Elo = reader.ReadInt32(),
                    HeroId = reader.ReadString(),
                    CharacterDefinitionId = reader.ReadInt32(),
                    SkinId = reader.ReadInt32(),
                    CharacterLevel = reader.ReadInt32(),
                    AreaId = reader.ReadInt32(),
                    deck = deckSerializer.Deserialize(reader),
                    ClanInfo = clanSerializer.Deserialize(reader)
                };
            }
        }
    }
}
