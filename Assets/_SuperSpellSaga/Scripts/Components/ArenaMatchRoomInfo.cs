/*
 * Keeps a match room's settings as keyed Photon properties, each with a default value, and moves
 * them between this object and a Photon room. Values set through the public properties go into the
 * PhotonProperty wrappers. CreateRoomOptions and CreateProperties turn them into a Hashtable,
 * either when the room is created or when ApplyToPhoton writes them. The RoomInfo setter,
 * UpdateProperties and UpdateFromPhoton read a room's table back through ParseProperties.
 * CreateSqlQuery builds a lobby filter from the same keys, with ranges centred on this object's
 * Elo, SkillElo and PowerLevel, so set those before building a query.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using ExitGames.Client.Photon;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Network.ConnectionProvider;

using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Helper;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Components
{
    public class ArenaMatchRoomInfo : AbstractRoomInfo
    {
        /// <summary>
        /// Each wrapper pairs a property key with a default that stands until UpdateValue or
        /// ParseFromProperties changes it. The keys C0 to C7 are the same ones listed as lobby
        /// properties in CreateRoomOptions and filtered on in CreateSqlQuery.
        /// </summary>
        private readonly PhotonProperty<int> seed = new PhotonProperty<int>("seed", int.MinValue);
        private readonly PhotonProperty<int> elo = new PhotonProperty<int>("C0", int.MinValue);
        private readonly PhotonProperty<int> gameModeId = new PhotonProperty<int>("C1", -1);
        /// <summary>
        /// A byte because it becomes RoomOptions.MaxPlayers; the default of 2 is replaced in the
        /// constructor.
        /// </summary>
        private readonly PhotonProperty<byte> requiredPlayerCount = new PhotonProperty<byte>("C2", 2);
        private readonly PhotonProperty<bool> spectatorsAllowed = new PhotonProperty<bool>("C3", true);
        private readonly PhotonProperty<int> characterAreaIndex = new PhotonProperty<int>("C4", int.MinValue);
        private readonly PhotonProperty<int> areaIndex = new PhotonProperty<int>("C5", int.MinValue);
        private readonly PhotonProperty<float> powerLevel = new PhotonProperty<float>("C6", 0);
        private readonly PhotonProperty<int> skillElo = new PhotonProperty<int>("C7", 0);

        /// <summary>
        /// The last room assigned through RoomInfo; only that property reads or writes it.
        /// </summary>
        private RoomInfo roomInfo;

        /// <summary>
        /// Each getter returns the wrapper itself, which the language only allows through an
        /// implicit conversion from PhotonProperty to its value type. Each setter goes through
        /// UpdateValue.
        /// </summary>
        public int Seed
        {
            get { return seed; }
            set { seed.UpdateValue(value); }
        }
        public int Elo
        {
            get { return elo; }
            set { elo.UpdateValue(value); }
        }
        public int GameModeId
        {
            get { return gameModeId; }
            set { gameModeId.UpdateValue(value); }
        }
        public bool SpectatorsAllowed
        {
            get { return spectatorsAllowed; }
            set { spectatorsAllowed.UpdateValue(value); }
        }
        public int CharacterAreaIndex
        {
            get { return characterAreaIndex; }
            set { characterAreaIndex.UpdateValue(value); }
        }
        public int AreaIndex
        {
            get { return areaIndex; }
            set { areaIndex.UpdateValue(value); }
        }
        public float PowerLevel
        {
            get { return powerLevel; }
            set { powerLevel.UpdateValue(value); }
        }
        public int SkillElo
        {
            get { return skillElo; }
            set { skillElo.UpdateValue(value); }
        }
        /// <summary>
        /// Not a Photon property: it is used only as PlayerTtl in CreateRoomOptions and is never
        /// put into the properties table.
        /// </summary>
        public int PlayerLifeTime { get; set; }

        /// <summary>
        /// Only the player count and mode id come from the game mode; every other value keeps its
        /// default until set. The byte cast wraps counts above 255.
        /// </summary>
        public ArenaMatchRoomInfo(IGameMode gameMode)
        {
            requiredPlayerCount.UpdateValue((byte)gameMode.RequiredPlayerCount);
            gameModeId.UpdateValue((int)gameMode.Id);
        }

        /// <summary>
        /// A non-null room has its custom properties parsed into this object. Null only clears the
        /// reference and leaves the parsed values as they were.
        /// </summary>
        public RoomInfo RoomInfo
        {
            get { return roomInfo; }
            set
            {
                roomInfo = value;
                if (roomInfo != null)
                {
                    UpdateProperties(roomInfo.CustomProperties);
                }
            }
        }

        /// <summary>
        /// Empty rooms get a time-to-live of 0. The listed keys are exposed to the lobby so that
        /// CreateSqlQuery can filter on them. The seed is not among them, but it still reaches the
        /// room through CustomRoomProperties.
        /// </summary>
        public override RoomOptions CreateRoomOptions()
        {
            var roomOptions = new RoomOptions
                {
                    MaxPlayers = requiredPlayerCount,
                    PlayerTtl = PlayerLifeTime,
                    EmptyRoomTtl = 0,
                    //! NOTE: Custom properties must be pre-defined in match server.
                    CustomRoomPropertiesForLobby = new[]
                    {
                        spectatorsAllowed.Key,
                        gameModeId.Key,
                        elo.Key,
                        requiredPlayerCount.Key,
                        areaIndex.Key,
                        characterAreaIndex.Key,
                        powerLevel.Key,
                        skillElo.Key
                    }
                };
            // The full table is built with forceUpdate true here, whereas ApplyToPhoton passes
            // false.
            var expectedProperties = CreateProperties(true);
            roomOptions.CustomRoomProperties = expectedProperties;
            return roomOptions;
        }

        public override void UpdateProperties(Hashtable properties)
        {
            ParseProperties(properties);
        }

        /// <summary>
        /// Only the master client of a joined room writes. The return value tells the caller
        /// whether anything was sent.
        /// </summary>
        public bool ApplyToPhoton()
        {
            if (PhotonNetwork.inRoom && PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.room.SetCustomProperties(CreateProperties(false));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Outside a room this does nothing and the current values stay.
        /// </summary>
        public void UpdateFromPhoton()
        {
            if (PhotonNetwork.inRoom)
            {
                ParseProperties(PhotonNetwork.room.CustomProperties);
            }
        }

        /// <summary>
        /// A table holding only the elo entry, always built with forceUpdate true.
        /// </summary>
        public Hashtable CreateExpectedProperties()
        {
            var properties = new Hashtable();
            elo.ApplyToProperties(properties, true);

            return properties;
        }

        //! Should be called by the room to update its state.
        public override Hashtable CreateProperties(bool forceUpdate)
        {
            // Nine game properties are written, each according to forceUpdate. The connection
            // entries and the application version below are added on every call, whatever
            // forceUpdate is. ParseProperties reads back only five of these nine.
            var properties = new Hashtable();
            spectatorsAllowed.ApplyToProperties(properties, forceUpdate);
            elo.ApplyToProperties(properties, forceUpdate);
            requiredPlayerCount.ApplyToProperties(properties, forceUpdate);
            areaIndex.ApplyToProperties(properties, forceUpdate);
            characterAreaIndex.ApplyToProperties(properties, forceUpdate);
            seed.ApplyToProperties(properties, forceUpdate);
            gameModeId.ApplyToProperties(properties, forceUpdate);
            powerLevel.ApplyToProperties(properties, forceUpdate);
            skillElo.ApplyToProperties(properties, forceUpdate);

            // Stage and match service values come from the AwsConnectionInfo model in
            // GlobalContext. They are added under the plain keys stage, url, apiKey and version.
            var connectionInfo = GlobalContext.GetModel<AwsConnectionInfo>();
            properties["stage"] = connectionInfo.Stage;

            var serviceInfo = connectionInfo.GetServiceInfo("match");
            properties["url"] = serviceInfo.Endpoint;
            properties["apiKey"] = serviceInfo.ApiKey.GetDecrypted();
            properties["version"] = Application.version;
            return properties;
        }

        /// <summary>
        /// The active hero's elo picks a match category. Its elo window grows from MinEloRange
        /// toward PositiveEloRange and NegativeEloRange by the GetMatchmakingTimeLerp factor. For
        /// example, with MinEloRange 50, PositiveEloRange 150 and a factor of 0.5, the step is 50 +
        /// round(100 × 0.5) = 100, so an Elo of 1000 accepts rooms up to 1100. The category comes
        /// from the hero's current elo, while the window is centred on this object's Elo property.
        /// </summary>
        public override string CreateSqlQuery(int attempt)
        {
            var gameDatabase = GlobalContext.GetModel<GameDatabaseModel>().Database;
            var user = GlobalContext.GetModel<IGameState>().User;

            var areaDefinition = gameDatabase.GetAreaDefinition(user.AreaDefinitionId.Value);
            var matchmaking = areaDefinition.Matchmaking;
            var elo = user.HeroStorage.ActiveHero.Elo;
            var matchCategory = gameDatabase.MatchCategoryDatabase.GetMatchCategory((elo));

            var differenceRange = GetMatchmakingTimeLerp();
            var localizedRangeStep = (ObscuredInt)((int)matchCategory.MinEloRange + Mathf.RoundToInt(((int)matchCategory.PositiveEloRange - (int)matchCategory.MinEloRange) * (float)differenceRange));
            var localizedRangeStepNeg = (ObscuredInt)((int)matchCategory.MinEloRange + Mathf.RoundToInt(((int)matchCategory.NegativeEloRange - (int)matchCategory.MinEloRange) * (float)differenceRange));

            // The skill elo window does not grow with time. It is the skill category's range
            // multiplied by 1.2, so a range of 100 becomes round(120) = 120 on each side.
            const float skillTimeEloDeclination = 1.2f; //#GameDesigner

            var skillElo = user.HeroStorage.ActiveHero.SkillElo;
            var matchCategorySkill = gameDatabase.MatchCategoryDatabase.GetMatchCategory((skillElo));
            var skillEloRangePositive = (ObscuredInt)Mathf.RoundToInt((int)matchCategorySkill.PositiveEloRange * skillTimeEloDeclination);
            var skillEloRangeNegative = (ObscuredInt)Mathf.RoundToInt((int)matchCategorySkill.NegativeEloRange * skillTimeEloDeclination);

            // Half-width of the close-power-level alternative: ±0.5 around this room's power
            // level.
            const float SKILL_GAP = .5f;

            // Invariant number formatting keeps a dot as the decimal separator in the float bounds
            // on every device locale. The conditions require an equal game mode and an elo within
            // the window. They also cross-check areas: a room's character area index must be at
            // most the local area index, and its area index at least the local character area
            // index. Power level must be within LevelTolerance. Finally, either skill elo is
            // within its window or power level is within the 0.5 gap.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture.NumberFormat

                                 //! Query condition syntax for game mode.
                , "{0} == {1} AND "

                                 //! Query condition syntax for elo.
                                 + "{2} >= {3} AND "
                                 + "{2} <= {4} AND "

                                 //! Query condition syntax for area and character area index.
                                 + "{5} <= {8} AND "
                                 + "{7} >= {6} AND "

                                 //! Query condition syntax for power levels.
                                 + "{9} >= {10} AND "
                                 + "{9} <= {11} AND "

                                 //! Query condition syntax for skill elo or close power level.
                                 + "( "

                                 //! skill elo
                                 + "( "
                                 + "{12} >= {13} AND "
                                 + "{12} <= {14} "
                                 + ") OR "
                                 //! close power level
                                 + "( "
                                 + "{9} >= {15} AND "
                                 + "{9} <= {16} "
                                 + ")"
                                 + ")"
                                 , this.gameModeId.Key
                                 , this.gameModeId.Value
                                 , this.elo.Key
                                 , Elo - (int)localizedRangeStepNeg
                                 , Elo + (int)localizedRangeStep
                                 , this.characterAreaIndex.Key
                                 , this.characterAreaIndex.Value
                                 , this.areaIndex.Key
                                 , this.areaIndex.Value

                                 //! power level
                                 , powerLevel.Key
                                 , powerLevel.Value - matchmaking.LevelTolerance
                                 , powerLevel.Value + matchmaking.LevelTolerance

                                 //! skillelo
                                 , this.skillElo.Key
                                 , this.SkillElo - (int)skillEloRangeNegative
                                 , this.SkillElo + (int)skillEloRangePositive

                                 , this.powerLevel.Value - SKILL_GAP
                                 , this.powerLevel.Value + SKILL_GAP
                                 );
        }


        /// <summary>
        /// Area indices, power level and skill elo are not read back, so those keep whatever this
        /// object already held.
        /// </summary>
        private void ParseProperties(Hashtable properties)
        {
            spectatorsAllowed.ParseFromProperties(properties);
            elo.ParseFromProperties(properties);
            requiredPlayerCount.ParseFromProperties(properties);
            seed.ParseFromProperties(properties);
            gameModeId.ParseFromProperties(properties);
        }
    }
}
