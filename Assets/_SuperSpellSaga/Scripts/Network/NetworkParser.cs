/*
 * Converts data between the backend's transfer objects and the game's client-side models, in both
 * directions. The Parse* methods build a fresh object from the other side's data. The Update*
 * methods reconcile backend data into models that already exist: they add, overwrite or remove
 * entries so that references held elsewhere stay valid. UpdateUser is the main entry point for a
 * full user payload. It sets scalar fields first, then refreshes heroes (real ones, then locked
 * placeholders) and then map slots, which look up the area and stage through the ids it has just
 * set. Shared game data comes from GlobalContext, through the GameDatabaseModel database and
 * services such as RandomGenerator, SpellRewardService and MapProgressService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Observable;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Replays;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using GameUtilities.Communication.Registries.impl;
using JetBrains.Annotations;
using Galbezo.Scripts.FileHandler;
using Galbezo.Scripts.Logger;
using UnityEngine;
using EMatchResults = Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.EMatchResults;
using EPlayerStatTypes = _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers.EPlayerStatTypes;
using SpellCardDeck = Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.CardDeck.SpellCardDeck;

namespace Assets._SuperSpellSaga.Scripts.Network
{
    public class NetworkParser
    {
        /// <summary>
        /// Class-wide logger, used for spell-tree lookup failures, replay and stat parse failures,
        /// and friend-list removals.
        /// </summary>
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(NetworkParser));

        /// <summary>
        /// Conversion callback used by ParseList to turn one source element into one result
        /// element.
        /// </summary>
        public delegate TTo ReturnAction<out TTo, in TFrom>(TFrom from);

        /// <summary>
        /// Maps each element in order through the callback, so the output has the same length and
        /// order as the input. A null or empty input returns a new empty list rather than null, so
        /// callers can iterate the result without a null check.
        /// </summary>
        public static List<TParsed> ParseList<TParsed, TToParse>([CanBeNull] List<TToParse> toParse, [NotNull] ReturnAction<TParsed, TToParse> returnCallback)
        {
            // The null-conditional makes Count null when the list itself is null, so this one test
            // covers both the missing and the empty case.
            if (toParse?.Count == null || toParse.Count == 0)
            {
                return new List<TParsed>();
            }

            List<TParsed> parsed = new List<TParsed>();
            foreach (TToParse toParse1 in toParse)
            {
                parsed.Add(returnCallback.Invoke(toParse1));
            }

            return parsed;
        }

        /// <summary>
        /// Builds the backend record of a finished match from the local match data. It reads
        /// Players[0] and Players[1], so the match must have at least two players. The overall
        /// result is taken from the first player's point of view.
        /// </summary>
        public static BackendMatch ParseMatchData(MatchData toParse)
        {
            BackendMatch backendMatch = new BackendMatch();
            // The replay is stored in its serialized form, as MatchReplay.Serialize produces it.
            backendMatch.replay = MatchReplay.Serialize(toParse.Replay);
            backendMatch.id = toParse.Id;
            // The first player's result decides the label: a Victory for player one is
            // "PlayerOne", a Defeat is "PlayerTwo". Any result other than these three leaves
            // matchResult at its default value.
            switch (toParse.Players[0].Result)
            {
                case EMatchResults.Victory:
                    backendMatch.matchResult = "PlayerOne";
                    break;
                case EMatchResults.Draw:
                    backendMatch.matchResult = "Draw";
                    break;
                case EMatchResults.Defeat:
                    backendMatch.matchResult = "PlayerTwo";
                    break;
            }

            backendMatch.matchType = toParse.MatchType.ToString();
            backendMatch.playerOne = ParseMatchPlayerData(toParse.Players[0]);
            backendMatch.playerTwo = ParseMatchPlayerData(toParse.Players[1]);
            return backendMatch;
        }

        /// <summary>
        /// Builds the backend player entry for a bot opponent. The tag is always the fixed "Bot",
        /// and no clan fields are set, so they stay at their defaults.
        /// </summary>
        public static BackendMatchPlayer ParseMatchBotInfo(BotMatchParticipant.BotConfig toParse)
        {
            return new BackendMatchPlayer
            {
                areaDefinitionId = toParse.AreaId,
                heroDefinitionId = toParse.BotDefinition.BotCharacter.Id,
                heroLevel = toParse.HeroLevel,
                playerName = toParse.BotName,
                skinDefinitionId = toParse.Skin.Id,
                heroElo = toParse.BotPowerElo,
                playerTag = "Bot",
                seed = toParse.Seed,
                spellDeck = ParseSpellDeck(toParse.Deck)
            };
        }

        /// <summary>
        /// Wraps the user in a UserProfile and draws a fresh seed from RandomGenerator, so each
        /// call gives a different seed. The result starts as Draw until the match sets the real
        /// outcome.
        /// </summary>
        public static MatchPlayerData PlayerProfileToMatchPlayerProfile([NotNull] User toParse, [NotNull] GameDatabase database)
        {
            return new MatchPlayerData(new UserProfile(toParse), GlobalContext.GetService<RandomGenerator>().GenerateSeed(), EMatchResults.Draw);
        }

        /// <summary>
        /// Builds match player data straight from a backend entry, with the result starting as
        /// Draw.
        /// </summary>
        public static MatchPlayerData ParseBackendMatchPlayer(BackendMatchPlayer toParse, [NotNull] GameDatabase database)
        {
            return new MatchPlayerData(toParse, EMatchResults.Draw);
        }

        /// <summary>
        /// Converts a match participant to its backend form, resolving hero, skin and area from
        /// their definition objects. heroElo is not set here, so it keeps its default value. Clan
        /// name and icon are written only when the player has a clan.
        /// </summary>
        public static BackendMatchPlayer ParseMatchPlayerData(MatchPlayerData toParse)
        {
            BackendMatchPlayer backendMatchPlayer = new BackendMatchPlayer();
            backendMatchPlayer.heroDefinitionId = toParse.Hero.Id;
            backendMatchPlayer.skinDefinitionId = toParse.Skin.Id;
            backendMatchPlayer.heroLevel = toParse.CharacterLevel;
            backendMatchPlayer.areaDefinitionId = toParse.Area.Id;
            backendMatchPlayer.playerName = toParse.PlayerName;
            backendMatchPlayer.playerTag = toParse.PlayerTag;
            backendMatchPlayer.seed = toParse.Seed;
            backendMatchPlayer.spellDeck = ParseSpellDeck(toParse.Deck);
            // Without a clan, clanName and clanIcon keep their defaults, so the receiver can tell
            // the two cases apart by a missing icon.
            if (toParse.ClanInfo.HasClan)
            {
                backendMatchPlayer.clanName = toParse.ClanInfo.Name;
                backendMatchPlayer.clanIcon = new BackendClanIcon();
                ClanIcon clanIcon = toParse.ClanInfo.Icon;
                backendMatchPlayer.clanIcon.emblemId = clanIcon.EmblemId;
                backendMatchPlayer.clanIcon.gemId = clanIcon.GemId;
                backendMatchPlayer.clanIcon.iconId = clanIcon.IconId;
                backendMatchPlayer.clanIcon.gradientId = clanIcon.GradientId;
            }

            return backendMatchPlayer;
        }

        /// <summary>
        /// Like ParseMatchPlayerData, but reads the plain id properties (CharacterDefinitionId,
        /// SkinId, AreaId) and also copies heroElo. clanName is copied even when HasClan is false;
        /// only the icon depends on the clan check.
        /// </summary>
        public static BackendMatchPlayer ParseMatchPlayerProfile(MatchPlayerData toParse)
        {
            BackendMatchPlayer backendMatchPlayer = new BackendMatchPlayer();
            backendMatchPlayer.heroDefinitionId = toParse.CharacterDefinitionId;
            backendMatchPlayer.heroLevel = toParse.CharacterLevel;
            backendMatchPlayer.heroElo = toParse.Elo;
            backendMatchPlayer.skinDefinitionId = toParse.SkinId;
            backendMatchPlayer.areaDefinitionId = toParse.AreaId;
            backendMatchPlayer.playerName = toParse.PlayerName;
            backendMatchPlayer.clanName = toParse.ClanInfo.Name;
            if (toParse.ClanInfo.HasClan)
            {
                ClanIcon clanIcon = toParse.ClanInfo.Icon;
                backendMatchPlayer.clanIcon = new BackendClanIcon();
                backendMatchPlayer.clanIcon.emblemId = clanIcon.EmblemId;
                backendMatchPlayer.clanIcon.gemId = clanIcon.GemId;
                backendMatchPlayer.clanIcon.iconId = clanIcon.IconId;
                backendMatchPlayer.clanIcon.gradientId = clanIcon.GradientId;
            }

            backendMatchPlayer.seed = toParse.Seed;
            backendMatchPlayer.spellDeck = ParseSpellDeck(toParse.Deck);
            backendMatchPlayer.playerTag = toParse.PlayerTag;
            return backendMatchPlayer;
        }

        /// <summary>
        /// Builds a backend player entry for the local user from the active hero's current state:
        /// definition, level, elo, skin and spell deck.
        /// </summary>
        public static BackendMatchPlayer ParseMatchPlayerProfile(User toParse)
        {
            BackendMatchPlayer backendMatchPlayer = new BackendMatchPlayer();
            Hero activeHero = toParse.HeroStorage.ActiveHero;
            backendMatchPlayer.heroDefinitionId = activeHero.Definition.Id;
            backendMatchPlayer.heroLevel = activeHero.Level;
            backendMatchPlayer.heroElo = activeHero.Elo;
            backendMatchPlayer.skinDefinitionId = activeHero.ActiveSkin.Id;
            // The area id is read from the user's observable AreaDefinitionId value, so it
            // reflects whatever the last UpdateUser call set.
            backendMatchPlayer.areaDefinitionId = toParse.AreaDefinitionId.Value;
            backendMatchPlayer.playerName = toParse.PlayerName;
            backendMatchPlayer.playerTag = toParse.PlayerTag;
            if (toParse.Clan != null)
            {
                backendMatchPlayer.clanName = toParse.Clan.Name;
                backendMatchPlayer.clanIcon = new BackendClanIcon();
                ClanIcon clanIcon = toParse.Clan.Icon;
                backendMatchPlayer.clanIcon.emblemId = clanIcon.EmblemId;
                backendMatchPlayer.clanIcon.gemId = clanIcon.GemId;
                backendMatchPlayer.clanIcon.iconId = clanIcon.IconId;
                backendMatchPlayer.clanIcon.gradientId = clanIcon.GradientId;
            }

            // A new seed is drawn on every call rather than stored on the user, so calling this
            // twice gives two different seeds for the same profile.
            backendMatchPlayer.seed = GlobalContext.GetService<RandomGenerator>().GenerateSeed();
            // The deck is built from the active hero's spell tree at the moment of the call and
            // then flattened into backend cards.
            backendMatchPlayer.spellDeck = ParseSpellDeck(toParse.HeroStorage.ActiveHero.SpellTree.GetCardDeck());
            return backendMatchPlayer;
        }

        /// <summary>
        /// Resolves the spell definition from the database by id. The card keeps both the raw id
        /// and the resolved definition.
        /// </summary>
        public static PhotonSpellCard ParseBackendSpellCard(BackendSpellCard toParse, GameDatabase database)
        {
            return new PhotonSpellCard
            {
                CardId = toParse.spellDefinitionId,
                Level = toParse.level,
                SpellDefinition = database.SpellDatabase.GetSpell(toParse.spellDefinitionId)
            };
        }

        /// <summary>
        /// Rebuilds a deck card by card in list order, resolving each card's definition through
        /// ParseBackendSpellCard.
        /// </summary>
        public static SpellCardDeck ParseBackendSpellDeck(List<BackendSpellCard> toParse, [NotNull] GameDatabase database)
        {
            SpellCardDeck spellDeck = new SpellCardDeck();
            foreach (BackendSpellCard backendSpellCard in toParse)
            {
                spellDeck.Cards.Add(ParseBackendSpellCard(backendSpellCard, database));
            }

            return spellDeck;
        }

        /// <summary>
        /// Flattens any deck into backend cards that hold only the spell definition id and level.
        /// The list is presized to the deck's Count, so it is allocated once. Iteration order
        /// follows the deck's enumerator.
        /// </summary>
        public static List<BackendSpellCard> ParseSpellDeck([NotNull] ISpellCardDeck toParse)
        {
            List<BackendSpellCard> backendSpellCards = new List<BackendSpellCard>(toParse.Count);
            foreach (ISpellCard spellCard in toParse)
            {
                backendSpellCards.Add(new BackendSpellCard
                {
                    spellDefinitionId = spellCard.SpellDefinition.Id,
                    level = spellCard.Level
                });
            }

            return backendSpellCards;
        }

        /// <summary>
        /// Builds a map from the integer in valueOne of each pair to the parsed player data. The
        /// database is fetched once, outside the loop.
        /// </summary>
        public static Dictionary<int, MatchPlayerData> ParseBackendMatchUserData([NotNull] BackendMatchUserData toParse)
        {
            GameDatabase gameDatabase = GlobalContext.GetModel<GameDatabaseModel>().Database;
            Dictionary<int, MatchPlayerData> matchUserData = new Dictionary<int, MatchPlayerData>();
            foreach (BackendIntMatchPlayerPair backendIntMatchPlayerPair in toParse.matchPlayerList)
            {
                // Dictionary.Add throws if two pairs share the same valueOne, so duplicate keys in
                // the backend list stop the whole parse.
                matchUserData.Add(backendIntMatchPlayerPair.valueOne, ParseBackendMatchPlayer(backendIntMatchPlayerPair.valueTwo, gameDatabase));
            }

            return matchUserData;
        }

        /// <summary>
        /// Creates a new Friend, fills its score from the separate score object, and copies the
        /// version, external id and the three bonus fields.
        /// </summary>
        public static Friend ParseBackendFriend(BackendFriend toParse, BackendPlayerScore score)
        {
            Friend friend = new Friend();
            friend.Score.Parse(score);
            friend.UserVersion = toParse.userVersion;
            friend.FacebookId = toParse.facebookId;
            friend.FriendBonusScore.Value = toParse.friendBonusScore;
            friend.FriendBonusTimeLeft.Value = toParse.friendBonusTimeLeft;
            friend.FriendBonusCollected.Value = toParse.friendBonusCollected;
            return friend;
        }

        /// <summary>
        /// Builds a full Hero from backend data. It resolves the character definition and the
        /// parsed spell tree, then copies the progression fields.
        /// </summary>
        public static Hero ParseBackendCharacter(BackendHero toParse)
        {
            CharacterDefinition characterDef = GlobalContext.GetModel<GameDatabaseModel>().Database.CharacterDatabase.GetCharacter(toParse.heroDefinitionId);
            Hero hero = new Hero(toParse.id, characterDef, ParseBackendSpellTree(toParse.spellTree));
            // The spell tree is built before the hero exists, so its back-reference to the owning
            // hero has to be set after construction.
            hero.SpellTree.Owner = hero;
            hero.Level = toParse.level;
            hero.Xp = toParse.xp;
            hero.Runes.Value = toParse.runes;
            hero.Keys = toParse.keys;
            hero.SpellUnlockCounter = toParse.spellUnlockCounter;
            hero.Elo = toParse.elo;
            hero.HighestReachedRank = toParse.highestReachedRank;
            // SkillElo is never lower than Elo. For example, elo 1200 with skillElo 1100 gives
            // SkillElo 1200; with skillElo 1300 it gives 1300.
            hero.SkillElo = Mathf.Max(toParse.elo, toParse.skillElo);
            hero.SkinStorage.SetData(toParse.skinIds, toParse.skinIdToFragments, toParse.skinDefinitionId);
            return hero;
        }

        /// <summary>
        /// Looks up the tree definition by id, then adds every backend spell that matches a slot in
        /// that definition.
        /// </summary>
        public static SpellTreeVO ParseBackendSpellTree(BackendSpellTree toParse)
        {
            SpellTreeDefinition spellTreeDefinition = GlobalContext.GetService<SpellTreeDatabaseService>().GetSpellTree(toParse.spellTreeDefinitionId);
            // A missing definition is reported through the logger with the id that failed.
            if (spellTreeDefinition == null)
            {
                LOGGER.LogException("NullReferenceException", "Failed to ParseBackendSpellTree: No spelltree found for SpellTreeDefinitionId=" + toParse.spellTreeDefinitionId);
            }

            SpellTreeVO spellTreeVO = new SpellTreeVO(spellTreeDefinition);
            foreach (BackendSpell toParse1 in toParse.spellSlotList)
            {
                SpellVO spellVO = ParseBackendSpell(toParse1, spellTreeDefinition);
                // Backend spells whose slot id is not in the tree definition come back as null and
                // are skipped, so unknown slots are dropped without an error.
                if (spellVO != null)
                {
                    spellTreeVO.UpdateSpell(spellVO);
                }
            }

            return spellTreeVO;
        }

        /// <summary>
        /// Converts the tree back to backend form, mapping each spell through ParseSpell and
        /// keeping list order.
        /// </summary>
        public static BackendSpellTree ParseSpellTree(SpellTreeVO toParse)
        {
            return new BackendSpellTree
            {
                id = "",
                spellSlotList = toParse.SpellList.ConvertAll(ParseSpell),
                spellTreeDefinitionId = toParse.SpellTreeDefinition.Id
            };
        }

        /// <summary>
        /// Finds the matching slot in the tree definition and copies the level and point counts
        /// onto a new SpellVO. It returns null when the definition has no slot with that id, and
        /// its callers treat that null as a signal to skip.
        /// </summary>
        public static SpellVO ParseBackendSpell(BackendSpell toParse, SpellTreeDefinition spellTree)
        {
            SpellTreeSpell spellTreeSpell = spellTree.GetSpellSlot(toParse.spellSlotDefinitionId);
            if (spellTreeSpell != null)
            {
                return new SpellVO(toParse.id, spellTreeSpell)
                {
                    SlotIndex = toParse.slotIndex,
                    Level = toParse.level,
                    PaidSpellPoints = toParse.spentSpellPoints,
                    SpellPoints = toParse.spellPoints
                };
            }

            return null;
        }

        /// <summary>
        /// The reverse of ParseBackendSpell: it copies the slot index, id, level and both point
        /// counters into a backend spell.
        /// </summary>
        public static BackendSpell ParseSpell(SpellVO toParse)
        {
            return new BackendSpell
            {
                slotIndex = toParse.SlotIndex,
                id = toParse.Id,
                level = toParse.Level,
                spellPoints = toParse.SpellPoints,
                spellSlotDefinitionId = toParse.SpellSlotDefinitionId,
                spentSpellPoints = toParse.PaidSpellPoints
            };
        }

        /// <summary>
        /// Rebuilds a slot from backend data. The area the slot belongs to is derived from the slot
        /// definition by MapProgressService, not read from the payload.
        /// </summary>
        public static MapSlot ParseBackendMapSlot(BackendMapSlot toParse, HeroStorage heroStorage)
        {
            MapSlotDefinition mapSlotDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.GetMapSlotDefinition(toParse.mapSlotDefinitionId);
            int areaIdOfMapSlot = GlobalContext.GetService<MapProgressService>().GetAreaIdOfMapSlot(mapSlotDefinition);
            MapSlot mapSlot = new MapSlot(toParse.id, mapSlotDefinition, areaIdOfMapSlot);
            // The reward is parsed after the slot exists because the reward keeps a reference to
            // its slot. A missing or id-less reward leaves ActiveMapReward null.
            mapSlot.ActiveMapReward = ParseBackendMapReward(toParse.mapReward, mapSlot, heroStorage);
            return mapSlot;
        }

        /// <summary>
        /// Converts a slot back to backend form. A slot without an active reward gets a null
        /// mapReward through ParseMapReward.
        /// </summary>
        public static BackendMapSlot ParseMapSlot(MapSlot toParse)
        {
            return new BackendMapSlot
            {
                id = toParse.Id,
                mapReward = ParseMapReward(toParse.ActiveMapReward),
                mapSlotDefinitionId = toParse.MapSlotDefinition.Id
            };
        }

        /// <summary>
        /// Returns null for a missing reward or an empty id, so slots without an active reward end
        /// up with a null ActiveMapReward. ReceivedFromServer is set to true on every reward built
        /// here.
        /// </summary>
        public static MapReward ParseBackendMapReward(BackendMapReward toParse, MapSlot mapSlot, HeroStorage heroStorage)
        {
            if (toParse == null || string.IsNullOrEmpty(toParse.id))
            {
                return null;
            }

            MapReward mapReward = new MapReward(toParse.id, mapSlot)
            {
                AreaDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.GetAreaDefinition(toParse.areaDefinitionId),
                RewardDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.GetRewardDefinition(toParse.rewardDefinitionId),
                TimeLeft = toParse.timeLeft,
                ReceivedFromServer = true,
                HeroSlots = toParse.heroSlotList.ConvertAll(IdToManaDefinition),
                BonusCounter = toParse.bonusCounter,
                SeasonId = toParse.seasonId
            };
            // AssignedHeroes is filled after the initializer because the lambda refers to
            // mapReward, which cannot be used inside its own initializer. Negative ids become null
            // entries.
            mapReward.AssignedHeroes = toParse.assignedHeroes.ConvertAll((id) => AssignQuestAndReturnHero(id, heroStorage, mapReward));
            return mapReward;
        }

        /// <summary>
        /// The reverse of ParseBackendMapReward; a null reward maps to null.
        /// </summary>
        public static BackendMapReward ParseMapReward(MapReward toParse)
        {
            if (toParse == null)
            {
                return null;
            }

            return new BackendMapReward
            {
                id = toParse.Id,
                areaDefinitionId = toParse.AreaDefinition.Id,
                rewardDefinitionId = toParse.RewardDefinition.Id,
                timeLeft = toParse.TimeLeft,
                heroSlotList = toParse.HeroSlots.ConvertAll(manaDefinition => manaDefinition != null ? manaDefinition.Id.GetDecrypted() : -1),
                bonusCounter = toParse.BonusCounter,
                seasonId = toParse.SeasonId
            };
        }

        /// <summary>
        /// Turns one backend reward result into reward objects and appends them to the caller's
        /// container in a fixed order. The order is the currency amounts, then hero runes, spell
        /// points, map rewards, hero keys and skin fragments. Amounts of zero or less add nothing.
        /// The method only appends and never clears the container.
        /// </summary>
        public static void ParseBackendRewardResult(BackendRewardResult toParse, User playerProfile, List<IReward> container)
        {
            // Only soft currency and stage points carry the extended-match flag from the backend;
            // the other simple rewards always set it to false.
            if (toParse.softCurrency > 0)
            {
                container.Add(new SimpleValueReward
                {
                    RewardType = ERewardType.SOFT_CURRENCY,
                    Value = toParse.softCurrency,
                    WasExtendedMatchReward = toParse.wasExtendedMatchReward
                });
            }

            if (toParse.hardCurrency > 0)
            {
                container.Add(new SimpleValueReward
                {
                    RewardType = ERewardType.HARD_CURRENCY,
                    Value = toParse.hardCurrency,
                    WasExtendedMatchReward = false
                });
            }

            if (toParse.credits > 0)
            {
                container.Add(new SimpleValueReward
                {
                    RewardType = ERewardType.CREDITS,
                    Value = toParse.credits,
                    WasExtendedMatchReward = false
                });
            }

            if (toParse.unlockTokens > 0)
            {
                container.Add(new SimpleValueReward
                {
                    RewardType = ERewardType.UNLOCK_TOKENS,
                    Value = toParse.unlockTokens,
                    WasExtendedMatchReward = false
                });
            }

            if (toParse.stagePoints > 0)
            {
                container.Add(new SimpleValueReward
                {
                    RewardType = ERewardType.STAGE_POINTS,
                    Value = toParse.stagePoints,
                    WasExtendedMatchReward = toParse.wasExtendedMatchReward
                });
            }

            if (toParse.heroDefinitionIdToRunesList != null && toParse.heroDefinitionIdToRunesList.Count > 0)
            {
                // Each pair is read as a hero definition id and a rune amount. The hero is looked
                // up in the player's storage, so this rewards the player's own copy of that hero.
                foreach (IntPair intPair in toParse.heroDefinitionIdToRunesList)
                {
                    container.Add(new HeroRunesReward
                    {
                        Hero = playerProfile.HeroStorage.GetHero(intPair.valueOne),
                        Runes = intPair.valueTwo
                    });
                }
            }

            if (toParse.spellSlotRewardsList != null && toParse.spellSlotRewardsList.Count > 0)
            {
                // The service is fetched once and shared by every spell-slot reward in the list.
                SpellRewardService spellRewardService = GlobalContext.GetService<SpellRewardService>();
                toParse.spellSlotRewardsList.ForEach(delegate(BackendSpellSlotReward spellPointsReward)
                {
                    Hero hero = playerProfile.HeroStorage.GetHero(spellPointsReward.heroDefinitionId);
                    SpellPointsReward reward = new SpellPointsReward();
                    reward.Hero = hero;
                    // The spell is looked up on the hero by slot definition id. This needs the
                    // hero to exist in the player's storage.
                    reward.Spell = hero.SpellTree.GetSpellBySlotId(spellPointsReward.spellSlotDefinitionId);
                    reward.SpellPoints = spellPointsReward.spellPoints;
                    reward.IsConvertible = spellPointsReward.convertible;
                    // The new-spell check runs before the spell is marked as received, so it
                    // reflects the state from before this reward was handed out.
                    reward.UnlockedSpell = spellRewardService.IsNewSpell(spellPointsReward.spellSlotDefinitionId);
                    SpellPointsReward spellPointsReward2 = reward;
                    container.Add(spellPointsReward2);
                    spellRewardService.MarkSpellAsReceived(spellPointsReward.spellSlotDefinitionId);
                });
            }

            GameDatabase database = GlobalContext.GetModel<GameDatabaseModel>().Database;
            if (toParse.mapSlotIdToMapRewardDefinitionIdList != null && toParse.mapSlotIdToMapRewardDefinitionIdList.Count > 0)
            {
                toParse.mapSlotIdToMapRewardDefinitionIdList.ForEach(delegate(IntPair pair)
                {
                    // The slot is matched by definition id (valueOne), not by slot id. If no slot
                    // matches, mapSlot is null and the reward is added with a null MapReward.
                    MapSlot mapSlot = playerProfile.MapSlots.Find((MapSlot slot) => slot.MapSlotDefinition.Id == pair.valueOne);
                    MapReward mapReward = mapSlot?.ActiveMapReward;
                    container.Add(new MapSlotReward
                    {
                        RewardType = ERewardType.MAP_REWARD,
                        RewardDefinition = database.GetRewardDefinition(pair.valueTwo),
                        MapReward = mapReward
                    });
                });
            }

            // Each pair is read as a hero definition id and a key amount.
            if (toParse.heroDefinitionIdToKeyAmount != null && toParse.heroDefinitionIdToKeyAmount.Count > 0)
            {
                foreach (IntPair intPair2 in toParse.heroDefinitionIdToKeyAmount)
                {
                    container.Add(new HeroKeysReward
                    {
                        Hero = playerProfile.HeroStorage.GetHero(intPair2.valueOne),
                        Amount = intPair2.valueTwo
                    });
                }
            }

            if (toParse.skinFragments != null && toParse.skinFragments.Count > 0)
            {
                foreach (BackendSkinFragmentReward fragmentReward in toParse.skinFragments)
                {
                    // The skin is resolved through the hero's own skin storage, so the hero named
                    // by heroId must exist in the player's storage.
                    Hero hero2 = playerProfile.HeroStorage.GetHero(fragmentReward.heroId);
                    container.Add(new SkinFragmentReward
                    {
                        Skin = hero2.SkinStorage.GetSkin(fragmentReward.skinId),
                        Amount = fragmentReward.amount
                    });
                }
            }
        }

        /// <summary>
        /// Searches the current user's map slots for an active reward with this id. An empty or
        /// null id returns null without searching.
        /// </summary>
        public static MapReward FindQuest(string questId)
        {
            if (string.IsNullOrEmpty(questId))
            {
                return null;
            }

            // Slots without an active reward are skipped before the id comparison, and the
            // null-conditional turns "no slot found" into a null result.
            return GlobalContext.GetModel<IGameState>().User.MapSlots.Find((MapSlot slot) => slot.HasActiveMapReward() && slot.ActiveMapReward.Id == questId)?.ActiveMapReward;
        }

        /// <summary>
        /// Refreshes an existing reward in place so that references to it stay valid. It updates
        /// only the time, slot and hero lists, bonus counter and season. The id, area and reward
        /// definition stay as they were.
        /// </summary>
        public static void UpdateMapReward(MapReward mapReward, BackendMapReward backendMapReward, HeroStorage heroStorage)
        {
            mapReward.TimeLeft = backendMapReward.timeLeft;
            mapReward.ReceivedFromServer = true;
            mapReward.HeroSlots = backendMapReward.heroSlotList.ConvertAll(IdToManaDefinition);
            mapReward.AssignedHeroes = backendMapReward.assignedHeroes.ConvertAll((id) => AssignQuestAndReturnHero(id, heroStorage, mapReward));
            mapReward.BonusCounter = backendMapReward.bonusCounter;
            mapReward.SeasonId = backendMapReward.seasonId;
        }

        /// <summary>
        /// Reconciles the client's slot list with the backend's list, matching slots by id. A slot
        /// that exists only on the backend is added. A slot that exists only on the client is
        /// removed at the end. A matched slot is updated, cleared or replaced depending on its
        /// reward.
        /// </summary>
        [PublicAPI]
        public static void UpdateMapSlots(List<MapSlot> mapSlots, List<BackendMapSlot> backendMapSlots, StageDefinition stage, HeroStorage heroStorage, AreaDefinition area)
        {
            // The working copy starts with every client slot. Each matched slot is taken out of
            // it, so what remains after the loop are the client slots the backend no longer has.
            List<MapSlot> list = new List<MapSlot>(mapSlots);
            foreach (BackendMapSlot backendMapSlot in backendMapSlots)
            {
                MapSlot mapSlot = list.Find((MapSlot tempSlot) => string.Equals(tempSlot.Id, backendMapSlot.id));
                // Removing a null (no match found) just returns false, so this runs safely before
                // the null check.
                list.Remove(mapSlot);
                if (mapSlot == null)
                {
                    mapSlots.Add(ParseBackendMapSlot(backendMapSlot, heroStorage));
                }
                else if (mapSlot.ActiveMapReward == null)
                {
                    // A slot with no current reward simply takes the backend's reward, which may
                    // itself parse to null.
                    mapSlot.ActiveMapReward = ParseBackendMapReward(backendMapSlot.mapReward, mapSlot, heroStorage);
                }
                else if (string.IsNullOrEmpty(backendMapSlot.mapReward.id))
                {
                    // The backend slot no longer has a reward, so the client's reward is dropped.
                    mapSlot.ActiveMapReward = null;
                }
                else if (mapSlot.ActiveMapReward.RewardDefinition.Id == backendMapSlot.mapReward.rewardDefinitionId)
                {
                    UpdateMapReward(mapSlot.ActiveMapReward, backendMapSlot.mapReward, heroStorage);
                }
                else
                {
                    // A different reward definition replaces the whole slot with a freshly parsed
                    // one. The new slot is appended at the end of the list, so the slot order
                    // changes.
                    mapSlots.Remove(mapSlot);
                    mapSlots.Add(ParseBackendMapSlot(backendMapSlot, heroStorage));
                }
            }

            foreach (MapSlot mapSlot2 in list)
            {
                mapSlots.Remove(mapSlot2);
            }
        }

        /// <summary>
        /// Matches backend heroes to stored heroes by definition id. Unknown heroes are parsed and
        /// added; known heroes have their fields overwritten in place, so existing references to
        /// them stay valid.
        /// </summary>
        public static void UpdateHeroes(HeroStorage heroStorage, List<BackendHero> backendHeroList)
        {
            foreach (BackendHero backendHero in backendHeroList)
            {
                Hero hero = heroStorage.GetHero(backendHero.heroDefinitionId);
                if (hero == null)
                {
                    heroStorage.AddHero(ParseBackendCharacter(backendHero));
                }
                else
                {
                    hero.Id = backendHero.id;
                    hero.Level = backendHero.level;
                    hero.Xp = backendHero.xp;
                    hero.Runes.Value = backendHero.runes;
                    hero.Keys = backendHero.keys;
                    hero.SpellUnlockCounter = backendHero.spellUnlockCounter;
                    hero.Elo = backendHero.elo;
                    hero.HighestReachedRank = backendHero.highestReachedRank;
                    // The same rule as in ParseBackendCharacter: SkillElo is the larger of the two
                    // elo values.
                    hero.SkillElo = Mathf.Max(backendHero.elo, backendHero.skillElo);
                    hero.SkinStorage.SetData(backendHero.skinIds, backendHero.skinIdToFragments, backendHero.skinDefinitionId);
                    // The spell tree is merged only when the backend sent one with a slot list. A
                    // hero sent without one keeps its current spells.
                    if (backendHero.spellTree != null && backendHero.spellTree.spellSlotList != null)
                    {
                        UpdateSpellTree(hero.SpellTree, backendHero.spellTree);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a blank level-0 hero for every character definition the player does not own yet, so
        /// the storage covers every playable character. Dev characters and NPCs are skipped, and
        /// heroes the player already has are never touched.
        /// </summary>
        public static void UpdateLockedHeroes(User playerProfile)
        {
            GameDatabase database = GlobalContext.GetModel<GameDatabaseModel>().Database;
            foreach (CharacterDefinition characterDef in database.CharacterDatabase.GetCharacters())
            {
                if (!characterDef.IsDevCharacter && !characterDef.IsNpc && !playerProfile.HeroStorage.HasHero(characterDef.Id))
                {
                    // Placeholder heroes get an empty id and a spell tree built by this
                    // constructor; the Owner back-reference is then set by hand, as in
                    // ParseBackendCharacter.
                    Hero hero = new Hero("", characterDef);
                    hero.SpellTree.Owner = hero;
                    hero.Level = 0;
                    hero.Xp = 0;
                    hero.Runes.Value = 0;
                    hero.Keys = 0;
                    hero.SpellUnlockCounter = 0;
                    playerProfile.HeroStorage.AddHero(hero);
                }
            }
        }

        /// <summary>
        /// Merges backend spells into an existing tree through UpdateSpell. Backend spells whose
        /// slot id is unknown to the tree definition are skipped. Spells the backend does not
        /// mention are left as they are.
        /// </summary>
        public static void UpdateSpellTree(SpellTreeVO spellTree, BackendSpellTree backendSpellTree)
        {
            foreach (BackendSpell toParse in backendSpellTree.spellSlotList)
            {
                SpellVO spellVO = ParseBackendSpell(toParse, spellTree.SpellTreeDefinition);
                if (spellVO != null)
                {
                    spellTree.UpdateSpell(spellVO);
                }
            }
        }

        /// <summary>
        /// Copies the external account ids without any checks, so null values from the backend
        /// overwrite earlier ones.
        /// </summary>
        public static void UpdateAccount(UserAccount account, [NotNull] BackendUser backendUser)
        {
            account.AppleId = backendUser.appleId;
            account.GoogleId = backendUser.googleId;
            account.FacebookId = backendUser.facebookId;
            // Enum.Parse is case-sensitive and throws on a name that is not in the enum. An empty
            // or null string leaves the current level, and the status below works the same way.
            if (!string.IsNullOrEmpty(backendUser.accountLevel))
            {
                account.AccountLevel = (EAccountLevels)Enum.Parse(typeof(EAccountLevels), backendUser.accountLevel);
            }

            if (!string.IsNullOrEmpty(backendUser.accountStatus))
            {
                account.Status = (EAccountStatus)Enum.Parse(typeof(EAccountStatus), backendUser.accountStatus);
            }
        }

        /// <summary>
        /// Updates the user's own friend entry in place. The update is skipped when the backend
        /// object is missing or has no tag.
        /// </summary>
        private static void UpdateUserFriendObject([NotNull] User playerProfile, [CanBeNull] BackendFriend backendFriend)
        {
            if (backendFriend == null || backendFriend.tag == null)
            {
                return;
            }

            playerProfile.FriendObject.UserVersion = backendFriend.userVersion;
            playerProfile.FriendObject.FacebookId = backendFriend.facebookId;
            playerProfile.FriendObject.FriendBonusScore.Value = backendFriend.friendBonusScore;
            playerProfile.FriendObject.FriendBonusTimeLeft.Value = backendFriend.friendBonusTimeLeft;
            playerProfile.FriendObject.FriendBonusCollected.Value = backendFriend.friendBonusCollected;
        }

        /// <summary>
        /// Refreshes the user's own score. The update is skipped when the score object is missing
        /// or its tag is empty.
        /// </summary>
        private static void UpdateUserScore([NotNull] User playerProfile, [CanBeNull] BackendPlayerScore backendScore)
        {
            if (backendScore == null || string.IsNullOrEmpty(backendScore.tag))
            {
                return;
            }

            playerProfile.FriendObject.Score.Parse(backendScore);
        }

        /// <summary>
        /// Applies a backend public profile: tag and timestamp, then new matches, then stats. A
        /// missing profile or a null tag changes nothing.
        /// </summary>
        public static void UpdatePublicProfile([NotNull] PublicProfile publicProfile, [CanBeNull] BackendPublicProfile backendProfile)
        {
            if (backendProfile == null || backendProfile.tag == null)
            {
                return;
            }

            publicProfile.Tag = backendProfile.tag;
            publicProfile.CreatedAtTimestamp = backendProfile.createdAtTimestamp;
            if (backendProfile.matchList != null && backendProfile.matchList.Count > 0)
            {
                foreach (BackendMatch backendMatch in backendProfile.matchList)
                {
                    // Matches are added only if their id is not already in the list, so replaying
                    // the same payload does not create duplicates. Existing matches are never
                    // updated or removed.
                    if (publicProfile.Matches.Find((MatchData info) => info.Id == backendMatch.id) == null)
                    {
                        try
                        {
                            publicProfile.Matches.Add(new MatchData(backendMatch));
                        }
                        catch (Exception exception)
                        {
                            // A match whose data cannot be turned into MatchData is logged
                            // together with the failing backend match and skipped, so the
                            // remaining matches are still added.
                            ParseReplayException exception2 = ParseReplayException.Create(backendMatch, exception);
                            LOGGER.LogException("Replay Parsing Exception", exception2);
                        }
                    }
                }
            }

            if (backendProfile.playerStatList != null && backendProfile.playerStatList.Count > 0)
            {
                foreach (BackendPlayerStat backendPlayerStat in backendProfile.playerStatList)
                {
                    try
                    {
                        // Stat keys are parsed by name. Keys that are not in the enum, or that
                        // have no stat in the profile, leave the profile unchanged.
                        EPlayerStatTypes key = (EPlayerStatTypes)Enum.Parse(typeof(EPlayerStatTypes), backendPlayerStat.key);
                        PlayerStat stat = publicProfile.GetStat(key);
                        if (stat != null)
                        {
                            stat.Update(backendPlayerStat.counter, backendPlayerStat.rewardCollected);
                        }
                    }
                    catch
                    {
                        // The bare catch catches every exception in this block, including any
                        // thrown by stat.Update, and logs each one with this same message.
                        LOGGER.LogInfo("Can not find enum for key {0}", backendPlayerStat.key);
                    }
                }
            }
        }

        /// <summary>
        /// Brings the friend list up to date. When the backend list is shorter than the current
        /// one, the method only removes friends and returns; entries that exist only in the new
        /// list are added on a later call. Otherwise it adds new friends and refreshes existing
        /// ones, matched by tag.
        /// </summary>
        public static void UpdateFriendList(ObservableList<Friend> currentFriends, BackendFriendList backEndFriendList)
        {
            // A missing backend list counts as empty, so with any current friends this call takes
            // the removal path.
            List<BackendFriend> list = backEndFriendList.friendList ?? new List<BackendFriend>();
            if (list.Count < currentFriends.Value.Count)
            {
                LOGGER.LogInfo("Removing friends. Current friend list length is " + currentFriends.Value.Count + ", new friend list length is " + list.Count);
                RemoveFriends(currentFriends, list);
                return;
            }

            using (IEnumerator<KeyValuePair<BackendFriend, BackendPlayerScore>> enumerator = backEndFriendList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<BackendFriend, BackendPlayerScore> friendData = enumerator.Current;
                    // Friends are matched by tag. A friend already in the list gets only its
                    // version, external id, name and score refreshed here; its bonus fields keep
                    // their old values.
                    Friend friend = currentFriends.Value.Find((Friend friendTemp) => friendTemp.Tag.Equals(friendData.Key.tag));
                    if (friend == null)
                    {
                        currentFriends.Add(ParseBackendFriend(friendData.Key, friendData.Value));
                        continue;
                    }

                    friend.UserVersion = friendData.Key.userVersion;
                    friend.FacebookId = friendData.Key.facebookId;
                    friend.Score.Name.Value = friendData.Value.name;
                    friend.Score.Score.Value = friendData.Value.score;
                }
            }
        }

        /// <summary>
        /// Walks the list from the back so that removing an entry does not shift the indexes still
        /// to be visited.
        /// </summary>
        private static void RemoveFriends(ObservableList<Friend> currentFriends, List<BackendFriend> newFriends)
        {
            string playerTag = GlobalContext.GetModel<IGameState>().User.PlayerTag;
            for (int i = currentFriends.Value.Count - 1; i >= 0; i--)
            {
                Friend friend = currentFriends.Value[i];
                // The entry whose tag equals the local player's own tag is never removed, even
                // when the backend list leaves it out.
                if (!(friend.Tag == playerTag) && newFriends.Exists((x) => x.tag == friend.Tag) == false)
                {
                    LOGGER.LogInfo("Removed friend '" + friend.Name + "' with tag: " + friend.Tag);
                    currentFriends.Remove(friend);
                }
            }
        }

        /// <summary>
        /// Applies a full backend user payload to the local user. The order matters: the area and
        /// stage ids are set before the map slot update, which looks them up from the user.
        /// Sub-objects that are missing or empty in the payload generally leave the matching local
        /// data unchanged.
        /// </summary>
        public static void UpdateUser([NotNull] User user, [NotNull] BackendUser backendUser)
        {
            user.PlayerId = new PlayerId(backendUser.id);
            user.PlayerTag = backendUser.tag;
            user.Hash = backendUser.hash;
            // The backend's numeric log level is cast straight to the enum, so its numbers must
            // match the enum's values.
            user.LogLevel = (EGalbezoLogType)backendUser.logLevel;
            user.IsPapertrailLogEnabled = backendUser.papertrailEnabled;
            UpdateAccount(user.Account, backendUser);
            UpdateUserFriendObject(user, backendUser.friendObject);
            UpdateUserScore(user, backendUser.scoreObject);
            UpdatePublicProfile(user.PublicProfile, backendUser.publicProfile);
            user.FriendToken = backendUser.friendToken;
            // The friend list is reconciled only when the backend sends at least one friend, so an
            // empty or missing list leaves the current friends untouched.
            if (backendUser.friendList != null && backendUser.friendList.friendList != null && backendUser.friendList.friendList.Count > 0)
            {
                UpdateFriendList(user.Friends, backendUser.friendList);
            }

            user.SoftCurrency.SetAmount(backendUser.softCurrency);
            user.HardCurrency.SetAmount(backendUser.hardCurrency);
            user.Credits.SetAmount(backendUser.credits);
            user.UnlockTokens.SetAmount(backendUser.unlockTokens);
            // The team bonus is added on top of a base of 1. For example, a team bonus of 0.25
            // gives a multiplier of 1.25, and 0 gives 1.
            user.VictoryPointMultiplier.Value = 1f + backendUser.teamBonus;
            UpdateTutorialProgress(user, backendUser);
            user.AreaDefinitionId.Value = backendUser.areaDefinitionId;
            user.StageDefinitionId.Value = backendUser.stageDefinitionId;
            user.StagePoints = backendUser.stagePoints;
            user.WinCountRewardTimePassed.Value = backendUser.winCountRewardTimePassed;
            user.WinCountRewardVictoryCount.Value = backendUser.winCountRewardVictoryCount;
            user.IdleRewardStorage.SetCooldownTime(backendUser.currentIdleRewardStacks, backendUser.nextIdleRewardTimeLeft);
            user.HeroKeyPackageCooldown.SetSecondsLeft(backendUser.nextHeroKeysTimeLeft);
            // A time-left value of 0 or more counts as collected. For example, -1 gives false,
            // while 0 or 3600 give true.
            user.HasCollectedKeys = backendUser.nextHeroKeysTimeLeft >= 0;
            user.NextAdChestTimeLeft.Value = backendUser.nextAdChestTimeLeft;
            user.QuestBonusCooldown.SetSecondsLeft(backendUser.questBonusTimeLeft);
            user.SpellSharingStorage.Update(backendUser.spellSharingData);
            user.PremiumScore.Value = backendUser.premiumScore;
            user.AreaBossAttacks.Value = backendUser.areaBossAttackCount;
            user.AreaBossDamage.Value = backendUser.areaBossDamage;
            // Real heroes are merged first, then placeholders fill in every remaining definition,
            // so a hero sent by the backend is never preceded by a blank copy of itself.
            if (backendUser.heroList != null && backendUser.heroList.Count > 0)
            {
                UpdateHeroes(user.HeroStorage, backendUser.heroList);
                UpdateLockedHeroes(user);
            }

            if (backendUser.mapSlotList != null && backendUser.mapSlotList.Count > 0)
            {
                // The area and stage are resolved from the values set a few lines above and passed
                // to UpdateMapSlots.
                GameDatabase database = GlobalContext.GetModel<GameDatabaseModel>().Database;
                AreaDefinition area = database.GetAreaDefinition(user.AreaDefinitionId.Value);
                StageDefinition stage = database.GetStageDefinition(user.StageDefinitionId.Value);
                UpdateMapSlots(user.MapSlots, backendUser.mapSlotList, stage, user.HeroStorage, area);
            }

            // A null product list from the backend keeps the list already on the user.
            if (backendUser.boughtNonConsumableProducts != null)
            {
                user.BoughtNonConsumableProducts = backendUser.boughtNonConsumableProducts;
            }

            user.AdOffers.SetData(backendUser.adOffers);
            user.OfflineMatchTickets = backendUser.offlineMatchTickets;
            user.DaysSinceLastOfflineMatch = backendUser.daysSinceLastOfflineMatch;
            user.EmoteStorage.SetData(backendUser.emotes, backendUser.selectedEmotes);
            // Bitwise OR: flags in the backend state are added, but flags already set on the user
            // are never cleared by this update.
            user.LastMatchState |= backendUser.lastMatchState;
            user.ProcessedRefunds = backendUser.processedRefunds;
            user.RenamingTokens = backendUser.renamingTokens;
        }

        /// <summary>
        /// Creates the clan object on first use and then lets it update itself. A missing clan or
        /// an empty tag returns early without clearing an existing clan.
        /// </summary>
        public static void UpdateClan([NotNull] User user, [CanBeNull] BackendClan clanData)
        {
            if (clanData == null || string.IsNullOrEmpty(clanData.tag))
            {
                return;
            }

            if (user.Clan == null)
            {
                user.Clan = new Clan();
            }

            user.Clan.Update(clanData);
        }

        /// <summary>
        /// Tutorial progress only moves forward. A backend value that is lower than or equal to the
        /// local one is ignored, so local progress ahead of the server is kept.
        /// </summary>
        private static void UpdateTutorialProgress(User playerProfile, BackendUser backendUser)
        {
            if (backendUser.tutorialProgress > playerProfile.TutorialProgress.Value)
            {
                playerProfile.TutorialProgress.Value = backendUser.tutorialProgress;
            }

            // The asynchronous steps are merged as a set union: backend items not yet present are
            // added, and local items are never removed.
            if (backendUser.asynchronousTutorialProgress != null)
            {
                foreach (int item in backendUser.asynchronousTutorialProgress)
                {
                    if (!playerProfile.AsynchronousTutorialProgress.Contains(item))
                    {
                        playerProfile.AsynchronousTutorialProgress.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// An empty list gives null, and a single hero is returned whatever its active flag. With
        /// two or more heroes, the first one flagged active wins, and if none is flagged the result
        /// is null.
        /// </summary>
        [CanBeNull]
        public static BackendHero GetActiveHero(List<BackendHero> heroList)
        {
            if (heroList.Count == 0)
            {
                return null;
            }

            if (heroList.Count == 1)
            {
                return heroList[0];
            }

            foreach (BackendHero hero in heroList)
            {
                if (hero.active)
                {
                    return hero;
                }
            }

            return null;
        }

        /// <summary>
        /// Ids of -1 or below mean "no mana type" and give null. Other ids are matched against the
        /// database's mana types by their integer id, and an id that is not found also gives null.
        /// </summary>
        [CanBeNull]
        public static ManaDefinition IdToManaDefinition(int id)
        {
            if (id <= -1)
            {
                return null;
            }

            return GlobalContext.GetModel<GameDatabaseModel>().Database.SpellDatabase.GetManaTypes().Find((definition) => (int)definition.Id == id);
        }

        /// <summary>
        /// Ids of -1 or below give null. Any other id is looked up as a hero in the given storage.
        /// </summary>
        [CanBeNull]
        public static Hero AssignQuestAndReturnHero(int id, HeroStorage heroStorage, MapReward quest)
        {
            if (id <= -1)
            {
                return null;
            }

            return heroStorage.GetHero(id);
        }
    }
}
