/*
 * Describes one participant in a match and implements IPlayerProfile, so it can be built from a
 * bot profile, from a live player profile or from a backend match record. Hero, Skin and Area are
 * not stored. They are looked up through GlobalContext on every access, using the stored ids. The
 * nested Serializer writes names, result, player type, the numeric ids, the deck and the clan in
 * one fixed order. Deserialize reads them back in that order.
 */
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Clans;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.CardDeck;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityUtilities.Persistence.Serializers.api;
using UnityUtilities.Persistence.Serializers.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public class MatchPlayerData : IPlayerProfile
    {
        public string PlayerName { get; set; }
        public string PlayerTag { get; set; }
        public IClanInfo ClanInfo { get; private set; }

        /// <summary>
        /// The numeric stats use ObscuredInt from the anti-cheat library and are cast to plain int
        /// when serialized.
        /// </summary>
        public ObscuredInt AreaId { get; private set; }
        public ObscuredInt CharacterDefinitionId { get; private set; }
        public ObscuredInt SkinId { get; private set; }
        public ObscuredInt CharacterLevel { get; set; }
        public ObscuredInt Elo { get; private set; }
        public ISpellCardDeck Deck { get; set; }
        public EPlayerTypes PlayerType { get; private set; }
        public int Seed { get; set; }
        public EMatchResults Result { get; set; }

        /// <summary>
        /// Looked up in the game database by id on every read, so the result depends on the
        /// database loaded at that moment.
        /// </summary>
        public CharacterDefinition Hero =>
            GlobalContext.GetModel<GameDatabaseModel>().Database.CharacterDatabase.GetCharacter(CharacterDefinitionId);
        /// <summary>
        /// Null when the hero lookup finds nothing.
        /// </summary>
        public Characters.Models.SkinDefinition Skin => Hero?.GetSkin(SkinId, true);
        public AreaDefinition Area => GlobalContext.GetService<MapProgressService>()
                                                   .GetAreaDefinition(AreaId);

        /// <summary>
        /// Used by Deserialize; the name and tag start as empty strings, and every other field
        /// keeps its default until set.
        /// </summary>
        public MatchPlayerData()
        {
            PlayerName = string.Empty;
            PlayerTag = string.Empty;
        }

        /// <summary>
        /// The tag is always "Bot" and the player type is Bot; the clan is always NoClanInfo.
        /// </summary>
        public MatchPlayerData(BotPlayerProfile data, EMatchResults result)
        {
            PlayerName = data.PlayerName;
            PlayerTag = "Bot";
            ClanInfo = NoClanInfo.Instance;
            AreaId = data.AreaId;
            CharacterDefinitionId = data.CharacterDefinitionId;
            SkinId = data.SkinId;
            CharacterLevel = data.CharacterLevel;
            Elo = data.Elo;
            Deck = data.Deck;
            Seed = data.Seed;
            Result = result;
            PlayerType = EPlayerTypes.Bot;
        }

        /// <summary>
        /// Copies the profile fields once, so later changes to the source profile do not reach this
        /// object. The seed comes from the argument, and the player type is always Human.
        /// </summary>
        public MatchPlayerData(IPlayerProfile data, int seed, EMatchResults result = EMatchResults.Draw)
        {
            PlayerName = data.PlayerName;
            PlayerTag = data.PlayerTag;
            ClanInfo = data.ClanInfo;
            AreaId = data.AreaId;
            CharacterDefinitionId = data.CharacterDefinitionId;
            SkinId = data.SkinId;
            CharacterLevel = data.CharacterLevel;
            Elo = data.Elo;
            Deck = data.Deck;
            Seed = seed;
            Result = result;
            PlayerType = EPlayerTypes.Human;
        }

        /// <summary>
        /// An empty or null clanName gives NoClanInfo. Otherwise a ClanInfo is built with HasClan
        /// set and its icon updated from clanIcon. The deck is parsed against the currently loaded
        /// game database.
        /// </summary>
        public MatchPlayerData(BackendMatchPlayer data, EMatchResults result = EMatchResults.Draw)
        {
            PlayerName = data.playerName;
            PlayerTag = data.playerTag;

            if (string.IsNullOrEmpty(data.clanName))
            {
                ClanInfo = NoClanInfo.Instance;
            }
            else
            {
                var clanInfo = new ClanInfo
                               {
                                   HasClan = true,
                                   Name = data.clanName
                               };
                clanInfo.Icon.Update(data.clanIcon);
                ClanInfo = clanInfo;
            }

            AreaId = data.areaDefinitionId;
            CharacterDefinitionId = data.heroDefinitionId;
            SkinId = data.skinDefinitionId;
            CharacterLevel = data.heroLevel;
            Elo = data.heroElo;

            GameDatabase database = GlobalContext.GetModel<GameDatabaseModel>().Database;

            Deck = NetworkParser.ParseBackendSpellDeck(data.spellDeck, database);
            Seed = data.seed;
            Result = result;
            PlayerType = EPlayerTypes.Human;
        }

        #region Serializer

        /// <summary>
        /// The deck is written as a sequence of ISpellCard, and the clan is written last through
        /// ClanInfoSerializer.
        /// </summary>
        public class Serializer : ISerializer<MatchPlayerData>
        {
            private readonly IEnumerableSerializer<ISpellCard> deckSerializer;
            private readonly ISerializer<IClanInfo> clanSerializer;
            public Serializer()
            {
                deckSerializer = new IEnumerableSerializer<ISpellCard>(new ISpellCardSerializer());
                clanSerializer = new ClanInfoSerializer();
            }

            /// <summary>
            /// Seed is not written, so a deserialized player always has Seed 0.
            /// </summary>
            public void Serialize(BinaryWriter writer, MatchPlayerData value)
            {
                writer.Write(value.PlayerName);
                writer.Write(value.PlayerTag);
                writer.Write((int) value.Result);
                writer.Write((int) value.PlayerType);
                writer.Write((int) value.CharacterDefinitionId);
                writer.Write((int) value.SkinId);
                writer.Write((int) value.CharacterLevel);
                writer.Write((int) value.Elo);
                writer.Write((int) value.AreaId);
                deckSerializer.Serialize(writer, value.Deck);
                clanSerializer.Serialize(writer, value.ClanInfo);
            }

            /// <summary>
            /// Fields are read in exactly the order Serialize writes them; changing either method
            /// alone breaks existing data. The card sequence is wrapped in a new SpellCardDeck.
            /// </summary>
            public MatchPlayerData Deserialize(BinaryReader reader)
            {
                return new MatchPlayerData
                       {
                           PlayerName = reader.ReadString(),
                           PlayerTag = reader.ReadString(),
                           Result = (EMatchResults) reader.ReadInt32(),
                           PlayerType = (EPlayerTypes) reader.ReadInt32(),
                           CharacterDefinitionId = reader.ReadInt32(),
                           SkinId = reader.ReadInt32(),
                           CharacterLevel = reader.ReadInt32(),
                           Elo = reader.ReadInt32(),
                           AreaId = reader.ReadInt32(),
                           Deck = new SpellCardDeck(deckSerializer.Deserialize(reader)),
                           ClanInfo = clanSerializer.Deserialize(reader)
                       };
            }
        }

        #endregion
    }
}
