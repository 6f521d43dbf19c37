/*
 * Captures a snapshot of one match participant for a replay: identity, seed, starting hit points,
 * ratings, clan, deck and match result. Create copies values from a live SuperSpellPlayer into
 * plain serializable fields and reduces each spell card to an id and level pair. The profile is
 * exposed through the IPlayerProfile members. The Deck getter turns the stored pairs back into
 * spell cards using the global SpellDatabaseService. The nested Serializer writes and reads the
 * fields as a fixed binary sequence, passing the deck and clan to their own serializers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.CardDeck;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Persistence.Serializers.api;
using UnityUtilities.Persistence.Serializers.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays {
    /// <summary>
    /// Fields are plain ints, strings and lists, so both Unity's serializer and the binary
    /// Serializer can store them. ObscuredInt values appear only when the fields are read through
    /// the properties.
    /// </summary>
    [Serializable]
    public class ReplayPlayerProfile : IPlayerProfile {
        /// <summary>
        /// Describes one deck slot: the spell definition id and the card level, written as two
        /// 32-bit ints.
        /// </summary>
        [Serializable]
        public class SpellDeckEntry {
            public int SpellId;
            public int SpellLevel;
        }
        
        [SerializeField] private string playerTag;
        [SerializeField] private int seed;
        [SerializeField] private EMatchResults result;
        [SerializeField] private EPlayerTypes type;
        [SerializeField] private int matchPlayerId;
        [SerializeField] private string playerName;
        [SerializeField] private ClanInfo clanInfo;
        [SerializeField] private int characterDefinitionId;
        [SerializeField] private int skinId;
        [SerializeField] private int characterLevel;
        [SerializeField] private int startHitPoints;
        [SerializeField] private int startMaxHitPoints;
        [SerializeField] private int elo;
        [SerializeField] private int areaId;
        [SerializeField] private List<SpellDeckEntry> spellDeck;

        /// <summary>
        /// Numeric values are cast to int when copied. The clan info is passed to a new ClanInfo,
        /// so the profile holds its own ClanInfo object rather than the player's.
        /// </summary>
        public static ReplayPlayerProfile Create(SuperSpellPlayer player, EMatchResults result) {
            ReplayPlayerProfile profile = new ReplayPlayerProfile();
            profile.result = result;
            
            profile.playerTag = player.PlayerProfile.PlayerTag;
            profile.seed = (int)player.Seed;
            profile.matchPlayerId = player.MatchPlayerId;
            profile.playerName = player.PlayerProfile.PlayerName;
            profile.clanInfo = new ClanInfo(player.PlayerProfile.ClanInfo);
            profile.characterDefinitionId = (int)player.PlayerProfile.CharacterDefinitionId;
            profile.skinId = (int)player.PlayerProfile.SkinId;
            profile.characterLevel = (int)player.PlayerProfile.CharacterLevel;
            profile.startHitPoints = (int)player.StartHitPoints;
            profile.startMaxHitPoints = (int)player.StartMaxHitPoints;
            profile.elo = (int)player.PlayerProfile.Elo;
            profile.areaId = (int)player.PlayerProfile.AreaId;
            profile.type = player.PlayerType;

            profile.spellDeck = new List<SpellDeckEntry>();
            // Entries follow the deck's enumeration order. For example, a card of spell 12 at
            // level 3 becomes SpellId 12, SpellLevel 3.
            foreach (ISpellCard spellCard in player.PlayerProfile.Deck) {
                profile.spellDeck.Add(new SpellDeckEntry {
                    SpellId = (int) spellCard.SpellDefinition.Id,
                    SpellLevel = (int) spellCard.Level
                });
            }

            return profile;
        }

        public string PlayerTag => playerTag;
        public int MatchPlayerId => matchPlayerId;
        public string PlayerName => playerName;
        public IClanInfo ClanInfo => clanInfo;
        public EPlayerTypes PlayerType => type;
        public EMatchResults Result => result;
        /// <summary>
        /// Each read converts the stored int into a new ObscuredInt.
        /// </summary>
        public ObscuredInt CharacterDefinitionId => characterDefinitionId;
        public ObscuredInt SkinId => skinId;
        public ObscuredInt CharacterLevel => characterLevel;
        public int StartHitPoints => startHitPoints;
        public int StartMaxHitPoints => startMaxHitPoints;
        public ObscuredInt Elo => elo;
        public ObscuredInt AreaId => areaId;
        public int Seed => seed;

        /// <summary>
        /// Each read builds a new SpellCardDeck and looks up every spell in SpellDatabaseService,
        /// so that service must be registered in GlobalContext. The entry with SpellId 12 and
        /// SpellLevel 3 becomes new SimpleSpellCard(3, spell 12). Repeated reads return separate
        /// decks.
        /// </summary>
        public ISpellCardDeck Deck {
            get {
                SpellDatabaseService spellDatabaseService = GlobalContext.GetService<SpellDatabaseService>();
                SpellCardDeck deck = new SpellCardDeck();
                foreach (SpellDeckEntry entry in spellDeck) {
                    SpellDefinition spell = spellDatabaseService.GetSpell(entry.SpellId);
                    deck.Add(new SimpleSpellCard(entry.SpellLevel, spell));
                }
                return deck;
            }
        }

        /// <summary>
        /// Writes and reads the profile in a fixed order: player type, tag, seed, result, match
        /// player id, name, character definition, skin, character level, start and max hit points,
        /// elo, area, deck, clan. Deserialize must read in exactly this order, and moving, adding
        /// or removing a field makes previously written data read wrongly.
        /// </summary>
        public class Serializer : ISerializer<ReplayPlayerProfile> {
            private readonly IEnumerableSerializer<SpellDeckEntry> deckSerializer;
            private readonly ISerializer<IClanInfo> clanSerializer;

            public Serializer () {
                deckSerializer = new IEnumerableSerializer<SpellDeckEntry>(new SpellDeckEntrySerializer());
                clanSerializer = new ClanInfoSerializer();
            }
            public void Serialize(BinaryWriter writer, ReplayPlayerProfile value) {
                // Enums are stored as their int values. BinaryWriter writes each int as four
                // little-endian bytes and each string with a length prefix, and it throws on a
                // null string, so PlayerTag and PlayerName must be set.
                writer.Write((int)value.PlayerType);
                writer.Write(value.PlayerTag);
                writer.Write(value.Seed);
                writer.Write((int)value.Result);
                writer.Write(value.MatchPlayerId);
                writer.Write(value.PlayerName);
                writer.Write((int)value.CharacterDefinitionId);
                writer.Write((int)value.SkinId);
                writer.Write((int)value.CharacterLevel);
                writer.Write(value.StartHitPoints);
                writer.Write(value.StartMaxHitPoints);
                writer.Write((int)value.Elo);
                writer.Write((int)value.AreaId);
                // The deck is written from the private field, not the Deck property, so no spell
                // lookup happens while writing.
                deckSerializer.Serialize(writer, value.spellDeck);
                clanSerializer.Serialize(writer, value.ClanInfo);
            }

            public ReplayPlayerProfile Deserialize(BinaryReader reader) {
                // Object initializer members run in the order they are written here, which matches
                // the order in which Serialize wrote the fields.
                return new ReplayPlayerProfile {
                    type = (EPlayerTypes)reader.ReadInt32(),
                    playerTag = reader.ReadString(),
                    seed = reader.ReadInt32(),
                    result = (EMatchResults)reader.ReadInt32(),
                    matchPlayerId = reader.ReadInt32(),
                    playerName = reader.ReadString(),
                    characterDefinitionId = reader.ReadInt32(),
                    skinId = reader.ReadInt32(),
                    characterLevel = reader.ReadInt32(),
                    startHitPoints = reader.ReadInt32(),
                    startMaxHitPoints = reader.ReadInt32(),
                    elo = reader.ReadInt32(),
                    areaId = reader.ReadInt32(),
                    spellDeck = new List<SpellDeckEntry>(deckSerializer.Deserialize(reader)),
                    clanInfo = new ClanInfo(clanSerializer.Deserialize(reader))
                };
            }
        }
        
        /// <summary>
        /// Writes an entry as SpellId then SpellLevel and reads the two back in the same order.
        /// </summary>
        private class SpellDeckEntrySerializer : ISerializer<SpellDeckEntry> {
            public void Serialize(BinaryWriter writer, SpellDeckEntry value) {
                writer.Write(value.SpellId);
                writer.Write(value.SpellLevel);
            }

            public SpellDeckEntry Deserialize(BinaryReader reader) {
                return new SpellDeckEntry {
                    SpellId = reader.ReadInt32(),
                    SpellLevel = reader.ReadInt32()
                };
            }
        }
    }
}
