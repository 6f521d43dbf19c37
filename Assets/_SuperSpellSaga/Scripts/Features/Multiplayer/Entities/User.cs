/*
 * Holds a player's profile and progress state (currencies, cooldowns, heroes, map slots, friends,
 * tutorial and area progress) and answers queries over it. The nested Serializer converts only a
 * compact subset to binary and rebuilds a User from it: player id, account level, log level, tag,
 * area, stage, stage points, all heroes and the active hero's id. Every other field keeps the
 * constructor's defaults. The constructor reads the emote list from the global game database
 * model, so that model must be registered before any User is created, including a deserialized
 * one. The quest, boss and offline-match queries also look up definitions in that database.
 */
using System.Collections.Generic;
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Common.Models;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Observable;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Meta;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
	public class User
	{
		/// <summary>
		/// Writes and reads fields in one fixed order. A change to either method must be mirrored
		/// in the other, or every later field is misread.
		/// </summary>
		public class Serializer : ISerializer<User>
		{
			private readonly ISerializer<PlayerId> playerIdSerializer;

			private readonly ISerializer<Hero> characterSerializer;

			public Serializer()
			{
				playerIdSerializer = new PlayerId.Serializer();
				characterSerializer = new Hero.Serializer();
			}

			public void Serialize(BinaryWriter writer, User value)
			{
				playerIdSerializer.Serialize(writer, value.PlayerId);
				writer.Write((int)value.Account.AccountLevel);
				writer.Write((int)value.LogLevel);
				writer.Write(value.PlayerTag);
				// Only the active hero's definition id is stored. Deserialize uses it to restore
				// the active hero after all heroes have been read.
				writer.Write(value.HeroStorage.ActiveHero.Definition.Id);
				writer.Write(value.AreaDefinitionId.Value);
				writer.Write(value.StageDefinitionId.Value);
				writer.Write(value.StagePoints);
				// The hero count is written before the heroes so the reader knows how many hero
				// records follow.
				writer.Write(value.HeroStorage.HeroCount);
				foreach (Hero item2 in value.HeroStorage.GetHeroes())
				{
					characterSerializer.Serialize(writer, item2);
				}
			}

			public User Deserialize(BinaryReader reader)
			{
				PlayerId playerId = playerIdSerializer.Deserialize(reader);
				// The new User already holds the constructor's default state, and only the
				// serialized fields are overwritten below.
				User user = new User();
				user.PlayerId = playerId;
				user.Account = new UserAccount();
				user.Account.AccountLevel = (EAccountLevels)reader.ReadInt32();
				user.LogLevel = (EGalbezoLogType)reader.ReadInt32();
				user.PlayerTag = reader.ReadString();
				// Kept until the hero list is rebuilt, because the active hero can only be looked
				// up once the heroes are in storage.
				ObscuredInt id = reader.ReadInt32();
				user.AreaDefinitionId.Value = reader.ReadInt32();
				user.StageDefinitionId.Value = reader.ReadInt32();
				user.StagePoints = reader.ReadInt32();
				ObscuredInt num = reader.ReadInt32();
				for (int i = 0; i < num; i++)
				{
					Hero hero = characterSerializer.Deserialize(reader);
					// A hero that the serializer returns as null is skipped, so storage can end up
					// with fewer heroes than the count read.
					if (hero != null)
					{
						user.HeroStorage.AddHero(hero);
					}
				}
				// Runs after the loop so that GetUnlockedHero searches the fully restored hero
				// list.
				user.HeroStorage.SetActiveHero(user.HeroStorage.GetUnlockedHero(id));
				return user;
			}
		}

		/// <summary>
		/// These readonly currency and storage objects are created once in the constructor and live
		/// as long as the User; only their contents change.
		/// </summary>
		public readonly Currency SoftCurrency;

		public readonly Currency HardCurrency;

		public readonly Currency Credits;

		public readonly Currency UnlockTokens;

		public readonly Observable<int> PremiumScore;

		public readonly Cooldown QuestBonusCooldown;

		public readonly SpellSharingStorage SpellSharingStorage;

		public readonly StackingCooldown IdleRewardStorage;

		public readonly Cooldown HeroKeyPackageCooldown;

		public readonly AdOfferStorage AdOffers;

		public readonly HeroStorage HeroStorage;

		public readonly EmoteStorage EmoteStorage;

		public PlayerId PlayerId { get; set; }

		public ObscuredString Hash { get; set; }

		/// <summary>
		/// Backed by FriendObject's score rather than by a field on User, so this property and the
		/// score's name are one value.
		/// </summary>
		public string PlayerName
		{
			get
			{
				return FriendObject.Score.Name.Value;
			}
			set
			{
				FriendObject.Score.Name.Value = value;
			}
		}

		public string PlayerTag { get; set; }

		public string FriendToken { get; set; }

		public UserAccount Account { get; private set; }

		/// <summary>
		/// Returns null only when FriendObject is null. The constructor always sets FriendObject,
		/// and its setter is private.
		/// </summary>
		public PlayerScore Score
        {
			get
            {
				if (FriendObject == null)
                {
					return null;
                }
				return FriendObject.Score;
            }
        }

		public Friend FriendObject { get; private set; }

		public PublicProfile PublicProfile { get; set; }

		public Observable<float> VictoryPointMultiplier { get; set; }

		public Observable<int> TutorialProgress { get; set; }

		public List<int> AsynchronousTutorialProgress { get; set; }

		public Observable<int> AreaDefinitionId { get; set; }

		public Observable<int> StageDefinitionId { get; set; }

		public int StagePoints { get; set; }

		public Observable<int> WinCountRewardVictoryCount { get; set; }

		public Observable<int> WinCountRewardTimePassed { get; set; }

		public bool HasCollectedKeys { get; set; }

		public Observable<int> NextAdChestTimeLeft { get; set; }

		public List<MapSlot> MapSlots { get; set; }

		public Observable<float> AreaBossDamage { get; set; }

		public Observable<int> AreaBossAttacks { get; set; }

		public Clan Clan { get; set; }

		/// <summary>
		/// Whole hero level plus the fractional progress toward the next level. For example, level
		/// 7 with progress 0.4 gives 7.4. An active hero must be set.
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat PowerLevel
		{
			get
			{
				return (int)HeroStorage.ActiveHero.Level + HeroStorage.ActiveHero.GetLevelProgress();
			}
		}

		public ObservableList<Friend> Friends { get; set; }

		public List<int> BoughtNonConsumableProducts { get; set; }

		public int OfflineMatchTickets { get; set; }

		public int DaysSinceLastOfflineMatch { get; set; }

		public int LastMatchState { get; set; }

		public bool ProcessedRefunds { get; set; }

		public int RenamingTokens { get; set; }

		public EGalbezoLogType LogLevel { get; set; }

		public bool IsPapertrailLogEnabled { get; set; }

		public User()
		{
			Account = new UserAccount();
			MapSlots = new List<MapSlot>();
			HeroStorage = new HeroStorage();
			PublicProfile = new PublicProfile(true);
			FriendObject = new Friend();
			Friends = new ObservableList<Friend>();
			WinCountRewardTimePassed = new Observable<int>();
			WinCountRewardVictoryCount = new Observable<int>();
			IdleRewardStorage = new StackingCooldown(2, System.TimeSpan.FromHours(6.0));
			QuestBonusCooldown = new Cooldown();
			SpellSharingStorage = new SpellSharingStorage();
			HeroKeyPackageCooldown = new Cooldown();
			NextAdChestTimeLeft = new Observable<int>();
			AreaDefinitionId = new Observable<int>();
			StageDefinitionId = new Observable<int>();
			BoughtNonConsumableProducts = new List<int>();
			TutorialProgress = new Observable<int>();
			// Starts at -1 rather than 0, so a fresh user can be told apart from one whose
			// progress is 0.
			TutorialProgress.Value = -1;
			AsynchronousTutorialProgress = new List<int>();
			SoftCurrency = new Currency(ERewardType.SOFT_CURRENCY);
			HardCurrency = new Currency(ERewardType.HARD_CURRENCY);
			Credits = new Currency(ERewardType.CREDITS);
			UnlockTokens = new Currency(ERewardType.UNLOCK_TOKENS);
			VictoryPointMultiplier = new Observable<float>();
			AreaBossDamage = new Observable<float>();
			AreaBossAttacks = new Observable<int>();
			// Requires GlobalContext to already hold GameDatabaseModel with its emote database,
			// because construction reads it here.
			EmoteStorage = new EmoteStorage(GlobalContext.GetModel<GameDatabaseModel>().Database.EmoteDatabase.GetEmotes());
			PremiumScore = new Observable<int>();
			LogLevel = LogManager.DefaultLogLevel;
			AdOffers = new AdOfferStorage();
		}

		/// <summary>
		/// Returns the active reward of the first map slot that holds a running quest with this
		/// hero assigned, or null when no slot matches.
		/// </summary>
		public MapReward GetRunningQuest(Hero hero)
		{
			MapSlot mapSlot = MapSlots.Find((MapSlot slot) => slot.HasActiveMapReward() && slot.ActiveMapReward.RewardDefinition.ConditionType == EConditionType.QUEST && slot.ActiveMapReward.GetState() == MapReward.ERewardStates.Running && slot.ActiveMapReward.AssignedHeroes.Contains(hero));
			if (mapSlot == null)
			{
				return null;
			}
			return mapSlot.ActiveMapReward;
		}

		/// <summary>
		/// True if any slot holds a quest reward in the Running state, regardless of assigned
		/// heroes or area.
		/// </summary>
		public bool HasRunningQuest()
		{
			return MapSlots.Find((MapSlot slot) => slot.ActiveMapReward != null && slot.ActiveMapReward.RewardDefinition.ConditionType == EConditionType.QUEST && slot.ActiveMapReward.GetState() == MapReward.ERewardStates.Running) != null;
		}

		/// <summary>
		/// Matches a quest reward in any state, with no check on whether it is running or finished.
		/// </summary>
		public bool HasQuest()
		{
			return MapSlots.Find((MapSlot slot) => slot.ActiveMapReward != null && slot.ActiveMapReward.RewardDefinition.ConditionType == EConditionType.QUEST) != null;
		}

		/// <summary>
		/// Uses the same area test as HasQuestInCurrentArea but also requires TimeLeft to be
		/// non-zero. The area is the one that owns the slot's definition in the database, compared
		/// with AreaDefinitionId.
		/// </summary>
		public bool HasUnfinishedQuestInCurrentArea()
		{
			GameDatabase database = GlobalContext.GetModel<GameDatabaseModel>().Database;
			return MapSlots.Find((MapSlot slot) => slot.ActiveMapReward != null && slot.ActiveMapReward.TimeLeft != 0 && slot.ActiveMapReward.RewardDefinition.ConditionType == EConditionType.QUEST && database.GetMapSlotAreaOwner(slot.MapSlotDefinition).Id == AreaDefinitionId.Value) != null;
		}

		public bool HasQuestInCurrentArea()
		{
			GameDatabase database = GlobalContext.GetModel<GameDatabaseModel>().Database;
			return MapSlots.Find((MapSlot slot) => slot.ActiveMapReward != null && slot.ActiveMapReward.RewardDefinition.ConditionType == EConditionType.QUEST && database.GetMapSlotAreaOwner(slot.MapSlotDefinition).Id == AreaDefinitionId.Value) != null;
		}

		/// <summary>
		/// True only when the current area exists and has a boss, the current stage is its last
		/// stage and appears in its stage list, and StagePoints has reached that stage's Points.
		/// For example, Points 300 passes with StagePoints 300 but not with 299.
		/// </summary>
		public bool IsReadyForAreaBossFight()
		{
			AreaDefinition areaDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.GetAreaDefinition(AreaDefinitionId.Value);
			if (areaDefinition?.AreaBoss == null)
			{
				return false;
			}
			if (!areaDefinition.IsLastStage(StageDefinitionId.Value))
			{
				return false;
			}
			StageDefinition stageDefinition = areaDefinition.Stages.Find((StageDefinition tempDefinition) => tempDefinition.Id == StageDefinitionId.Value);
			if (stageDefinition == null)
			{
				return false;
			}
			return stageDefinition.Points <= StagePoints;
		}

		/// <summary>
		/// Linear search that returns the first friend whose Tag equals the given tag using an
		/// ordinal, case-sensitive comparison, or null when none matches.
		/// </summary>
		public Friend GetFriend(string tag)
		{
			foreach (Friend value in Friends.Value)
			{
				if (value.Tag.Equals(tag))
				{
					return value;
				}
			}
			return null;
		}

		/// <summary>
		/// While DaysSinceLastOfflineMatch is positive, each call first overwrites
		/// OfflineMatchTickets with the current area's ticket allotment, so this check can change
		/// state. It then reports whether at least one ticket remains.
		/// </summary>
		public bool CanPerformOfflineMatch()
		{
			if (DaysSinceLastOfflineMatch > 0)
			{
				AreaDefinition areaDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.GetAreaDefinition(AreaDefinitionId.Value);
				OfflineMatchTickets = areaDefinition.OfflineMatchTickets;
			}
			return OfflineMatchTickets > 0;
		}
	}
}
