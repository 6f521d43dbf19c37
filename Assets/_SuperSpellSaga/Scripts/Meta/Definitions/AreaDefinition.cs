/*
 * Holds the configuration of one meta-game area as a Unity asset: its stages and their map slots,
 * rewards, shop and in-app packages, characters, matchmaking, boss and quest queues, plus a link
 * to the next area. Areas form a chain through NextArea. Stages are kept in a list whose last
 * entry is treated as the area's final stage. The query methods only scan these serialized lists
 * and never change them. Stage, hero and map-slot lookups match on the inherited Id, not on object
 * references.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Quests;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions.RewardDetails;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions {
	[CreateAssetMenu(fileName = "AreaDefinition", menuName = "SuperSpellSaga/Meta/Area - Definition")]
	public class AreaDefinition : ADefinition {

		/// <summary>
		/// ObscuredInt from the CodeStage anti-cheat library keeps the value encoded in memory and
		/// converts implicitly to int when read as one.
		/// </summary>
		[SerializeField] private ObscuredInt spellUnlockLevel;
		[SerializeField] private ObscuredInt offlineMatchTickets;
		[SerializeField] private string areaName;
		/// <summary>
		/// Area that follows this one, which links areas into a chain.
		/// </summary>
		[SerializeField] private AreaDefinition nextArea;
		[SerializeField] private SpellSharingDefinition spellSharingDefinition;
		[SerializeField] private List<RewardDefinition> rewards;
		[SerializeField] private List<ShopPackageDefinition> shopPackages;
		[SerializeField] private List<InAppPurchaseDefinition> iapPackages;
		[SerializeField] private ShopPackageDefinition idleRewardPackage;
		[SerializeField] private ShopPackageDefinition freeHeroKeysPackage;
		[SerializeField] private List<StageDefinition> stages;
		[SerializeField] private FeatureUnlockDesc[] featureUnlocks;
		/// <summary>
		/// Arena and banner are kept as path strings tagged with the expected asset type instead of
		/// as direct object references.
		/// </summary>
		[SerializeField, AssetPath(typeof(ArenaDefinition))] private string arenaAssetPath;
		[SerializeField, AssetPath(typeof(Sprite))] private string bannerAssetPath;
		/// <summary>
		/// FormerlySerializedAs lets assets saved with the field name
		/// unlockableCharacterDefinitions still load into playableCharacters; the
		/// unlockableCharacters list below is a separate field.
		/// </summary>
		[FormerlySerializedAs("unlockableCharacterDefinitions")]
		[SerializeField] private List<CharacterDefinition> playableCharacters;
		[SerializeField] private List<CharacterDefinition> unlockableCharacters;
		[SerializeField] private MatchmakingDefinition matchmaking;
		[SerializeField] private BotDefinition areaBoss;
		[SerializeField] private AGameModeDefinition areaBossGameMode;
		[SerializeField] private QuestQueueDefinition[] questQueues;
		[SerializeField] private bool isEndgame;

		public string ArenaAssetPath => arenaAssetPath;
		public AreaDefinition NextArea => nextArea;
		public SpellSharingDefinition SpellSharingDefinition => spellSharingDefinition;
		public List<RewardDefinition> Rewards => rewards;
		public List<ShopPackageDefinition> ShopPackages => shopPackages;
		public List<InAppPurchaseDefinition> IAPPackages => iapPackages;
		public ShopPackageDefinition IdleRewardPackage => idleRewardPackage;
		public ShopPackageDefinition FreeHeroKeysPackage => freeHeroKeysPackage;
		public List<StageDefinition> Stages => stages;
		public List<CharacterDefinition> PlayableCharacters => playableCharacters;
		public List<CharacterDefinition> UnlockableCharacters => unlockableCharacters;
		public string AreaName => areaName;
		public string BannerAssetPath => bannerAssetPath;
		public MatchmakingDefinition Matchmaking => matchmaking;
		public BotDefinition AreaBoss => areaBoss;
		public AGameModeDefinition AreaBossGameMode => areaBossGameMode;
		public QuestQueueDefinition[] QuestQueues => questQueues;
		public ObscuredInt SpellUnlockLevel => spellUnlockLevel;
		/// <summary>
		/// The implicit ObscuredInt-to-int conversion decodes the value here, unlike
		/// SpellUnlockLevel, which hands out the ObscuredInt itself.
		/// </summary>
		public int OfflineMatchTickets => offlineMatchTickets;

		/// <summary>
		/// Forwards to the Id overload, so a null definition throws NullReferenceException when its
		/// Id is read.
		/// </summary>
		public bool HasHeroUnlocked(CharacterDefinition characterDefinition) {
			return HasHeroUnlocked(characterDefinition.Id);
		}

		/// <summary>
		/// Scans playableCharacters, not unlockableCharacters, returns true at the first matching
		/// Id, and returns false for an empty list.
		/// </summary>
		public bool HasHeroUnlocked(ObscuredInt characterId) {
			foreach (var c in playableCharacters) {
				if (c.Id == characterId) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Checks only the Id of the last entry, so the stage order in the asset matters: with
		/// stage Ids 10, 11, 12, IsLastStage(12) is true and IsLastStage(11) is false. An empty
		/// list makes the index -1 and throws ArgumentOutOfRangeException.
		/// </summary>
		public bool IsLastStage(int stageId) {
			return stages[stages.Count - 1].Id == stageId;
		}

		/// <summary>
		/// Builds a new list on every call with the rewards whose ConditionType matches, in asset
		/// order, or an empty list if none match, so callers can change the result without touching
		/// the asset.
		/// </summary>
		public List<RewardDefinition> GetRewards(EConditionType conditionType) {
			var result = new List<RewardDefinition>();

			foreach (var reward in rewards) {
				if (reward.ConditionType == conditionType) {
					result.Add(reward);
				}
			}

			return result;
		}

		/// <summary>
		/// Matches by Id across every stage's MapSlots. List.Find returns null for a stage without
		/// a match, and the method returns true at the first stage that has one.
		/// </summary>
		public bool ContainsMapSlot(MapSlotDefinition mapSlotDefinition) {
			foreach (var stage in Stages) {
				if (stage.MapSlots.Find(mapSlot => mapSlot.Id == mapSlotDefinition.Id) != null) {
					return true;
				}
			}
			return false;
		}

		public bool IsEndgame() {
			return isEndgame;
		}

		public FeatureUnlockDesc[] FeatureUnlocks => featureUnlocks;
	}
}
