/*
 * Serializable value copies of a player's profile: currencies, win-count progress, team bonus,
 * area and stage position, boss state, map slots with rewards, public stats and the active hero. A
 * snapshot is filled either from a live User through TakeSnapshot or from another snapshot through
 * Copy. Copy builds new objects for the hero, every map slot, every reward and every stat, so
 * changing the source afterwards leaves the copy untouched. GetCurrencyAmount reads one currency
 * by reward type, and ToString formats the state as a single text for logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Galbezo.Scripts.Logger;
using LogManager = Galbezo.Scripts.Logger.LogManager;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs
{
	/// <summary>
	/// Plain int copy of the active hero, kept inside a PlayerProfileSnapshot.
	/// </summary>
	[Serializable]
	public class HeroSnapshot
	{
		public int DefinitionId;
		public int SkinId;
		public int Rank;
		public int Level;
		public int Keys;
		
		public HeroSnapshot()
		{
		}
		
		/// <summary>
		/// Field-by-field copy; source must not be null because every field is read from it.
		/// </summary>
		public HeroSnapshot(HeroSnapshot source)
		{
			this.DefinitionId = source.DefinitionId;
			this.SkinId = source.SkinId;
			this.Rank = source.Rank;
			this.Level = source.Level;
			this.Keys = source.Keys;
		}

		/// <summary>
		/// Reads the definition, the active skin and the progress values from a live hero,
		/// narrowing the id, level and keys to int with explicit casts.
		/// </summary>
		public HeroSnapshot(Hero hero)
		{
			this.DefinitionId = (int) hero.Definition.Id;
			this.SkinId = hero.ActiveSkin.Id;
			this.Rank = hero.Rank;
			this.Level= (int) hero.Level;
			this.Keys = (int) hero.Keys;
		}
		
		/// <summary>
		/// Shows only rank, level and keys; DefinitionId and SkinId are left out.
		/// </summary>
		public override string ToString()
		{
			return $"(Rank:{this.Rank},Level:{this.Level},Keys:{this.Keys})";
		}
	}
	
	
	/// <summary>
	/// Profile state captured at one moment. WorldState and PublicProfile are created once in the
	/// default constructor and then refilled in place, while Hero is replaced on every fill.
	/// </summary>
	[Serializable]
	public class PlayerProfileSnapshot
	{
		public AreaWorldState WorldState;
		public PublicProfileSnapshot PublicProfile;
		public HeroSnapshot Hero;
		public int SoftCurrency;
		public int HardCurrency;
		public int Credits;
		public int UnlockTokens;
		public int WinCountTimePassed;
		public int WinCountPoints;
		public float TeamBonus;

		/// <summary>
		/// The other constructors chain here because Copy and TakeSnapshot write into WorldState
		/// and PublicProfile rather than assigning them.
		/// </summary>
		public PlayerProfileSnapshot()
		{
			this.WorldState = new AreaWorldState();
			this.PublicProfile = new PublicProfileSnapshot();
		}

		public PlayerProfileSnapshot(PlayerProfileSnapshot source) : this()
		{
			this.Copy(source);
		}

		public PlayerProfileSnapshot(User profile) : this()
		{
			this.TakeSnapshot(profile);
		}
		
		/// <summary>
		/// source.Hero must be set, since the HeroSnapshot copy constructor reads its fields.
		/// </summary>
		public void Copy(PlayerProfileSnapshot source)
		{
			this.SoftCurrency = source.SoftCurrency;
			this.HardCurrency = source.HardCurrency;
			this.Credits = source.Credits;
			this.UnlockTokens = source.UnlockTokens;
			this.WinCountTimePassed = source.WinCountTimePassed;
			this.WinCountPoints = source.WinCountPoints;
			this.TeamBonus = source.TeamBonus;
			
			this.WorldState.AreaId = source.WorldState.AreaId;
			this.WorldState.StageId = source.WorldState.StageId;
			this.WorldState.StagePoints = source.WorldState.StagePoints;
			this.WorldState.BossAvailable = source.WorldState.BossAvailable;
			this.WorldState.BossDamage = source.WorldState.BossDamage;
			
			this.PublicProfile.TakeSnapshot(source.PublicProfile);
			this.Hero = new HeroSnapshot(source.Hero);
			
			// Cleared first so that reusing a snapshot replaces the slots instead of adding to
			// them.
			this.WorldState.MapSlots.Clear();
			
			foreach (MapSlotSnapshot slot in source.WorldState.MapSlots)
			{
				this.WorldState.MapSlots.Add(new MapSlotSnapshot(slot));
			}
		}
		
		/// <summary>
		/// Reads the current Value of the profile's wrapped members, so the snapshot holds plain
		/// numbers that do not follow later changes.
		/// </summary>
		public void TakeSnapshot(User profile)
		{
			this.WorldState.AreaId = profile.AreaDefinitionId.Value;
			this.WorldState.StageId = profile.StageDefinitionId.Value;
			this.WorldState.StagePoints = profile.StagePoints;

			this.WinCountPoints = profile.WinCountRewardVictoryCount.Value;
			this.WinCountTimePassed = profile.WinCountRewardTimePassed.Value;
			this.TeamBonus = profile.VictoryPointMultiplier.Value;
			
			// Boss availability is computed by the profile at capture time, not copied from a
			// stored flag.
			this.WorldState.BossAvailable = profile.IsReadyForAreaBossFight();
			this.WorldState.BossDamage = profile.AreaBossDamage.Value;
			
			this.PublicProfile.TakeSnapshot(profile.PublicProfile);
			this.Hero = new HeroSnapshot(profile.HeroStorage.ActiveHero);
			
			this.WorldState.MapSlots.Clear();
			
			foreach (MapSlot slot in profile.MapSlots)
			{
				this.WorldState.MapSlots.Add(new MapSlotSnapshot(slot));
			}
			
			// Currencies are narrowed to int with explicit casts.
			this.SoftCurrency = (int) profile.SoftCurrency;
			this.HardCurrency = (int) profile.HardCurrency;
			this.Credits = (int) profile.Credits;
			this.UnlockTokens = (int) profile.UnlockTokens;
		}

		/// <summary>
		/// Example: CREDITS returns Credits. Any reward type other than the four currencies returns
		/// 0.
		/// </summary>
		public int GetCurrencyAmount(ERewardType rewardType)
		{
			switch (rewardType)
			{
				case ERewardType.SOFT_CURRENCY:
					return this.SoftCurrency;
				case ERewardType.HARD_CURRENCY:
					return this.HardCurrency;
				case ERewardType.CREDITS:
					return this.Credits;
				case ERewardType.UNLOCK_TOKENS:
					return this.UnlockTokens;
				default:
					return 0;
			}
		}

		private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(PlayerProfileSnapshot));
		
		/// <summary>
		/// Formatting runs inside try/catch, so an exception is logged and the text built so far is
		/// still returned.
		/// </summary>
		public override string ToString()
		{
			var sb = new StringBuilder("[PlayerSnapshot]").AppendLine();
			try
			{
				sb.Append("Area = ").Append(this.WorldState.AreaId).Append(", ");
				sb.Append("Stage = ").Append(this.WorldState.StageId).Append(", ");
				sb.Append("StagePoints = ").Append(this.WorldState.StagePoints).Append(", ");
				sb.Append("WinCountTimePassed = ").Append(this.WinCountTimePassed).Append(", ");
				sb.Append("WinCountPoints = ").Append(this.WinCountPoints).Append(", ");
				sb.Append("SC = ").Append(this.SoftCurrency).Append(", ");
				sb.Append("HC = ").Append(this.HardCurrency).Append(", ");
				sb.Append("Credits = ").Append(this.Credits).Append(", ");
				sb.Append("UnlockTokens = ").Append(this.UnlockTokens).Append(", ");
				sb.Append("BossFightAvailable = ").Append(this.WorldState.BossAvailable).Append(", ");
				sb.Append("BossDamage = ").Append(this.WorldState.BossDamage).Append(", ");
				sb.Append("\tMapSlots: ");
				
				foreach (MapSlotSnapshot slot in this.WorldState.MapSlots)
				{
					// A slot without a reward prints "empty" in place of a reward definition id.
					sb.AppendFormat("SlotDefId: {0}, RewardId: {1}, ",
						slot.SlotDefinitionId,
						(slot.HasReward ? slot.Reward.DefinitionId.ToString() : "empty"));
				}
			}
			catch (Exception e)
			{
				LOGGER.LogException("PlayerSnapshotException", e);
			}

			return sb.ToString();
		}
	}
	
	
	/// <summary>
	/// One map slot. A null Reward means the slot holds no reward, which HasReward reports.
	/// </summary>
	[Serializable]
	public class MapSlotSnapshot
	{
		public int SlotDefinitionId;
		public SlotRewardSnapshot Reward;
		public bool HasReward	=> (this.Reward != null);
		
		public MapSlotSnapshot()
		{
		}

		/// <summary>
		/// Reward stays null unless the live slot has an active map reward.
		/// </summary>
		public MapSlotSnapshot(MapSlot source)
		{
			this.SlotDefinitionId = (int) source.MapSlotDefinition.Id;
			if (source.HasActiveMapReward())
			{
				this.Reward = new SlotRewardSnapshot(source.ActiveMapReward);
			}
		}
		
		/// <summary>
		/// Copies the reward as a new object only when the source has one, so a copied slot stays
		/// empty when the source is empty.
		/// </summary>
		public MapSlotSnapshot(MapSlotSnapshot source)
		{
			this.SlotDefinitionId = source.SlotDefinitionId;
			if (source.HasReward)
			{
				this.Reward = new SlotRewardSnapshot(source.Reward);
			}
		}
	}
		
		
	/// <summary>
	/// Id and definition id of the reward placed in a map slot.
	/// </summary>
	[Serializable]
	public class SlotRewardSnapshot
	{
		public string Id;
		public int DefinitionId;
		
		public SlotRewardSnapshot()
		{
		}
		
		public SlotRewardSnapshot(MapReward source)
		{
			this.Id = source.Id;
			this.DefinitionId = (int) source.RewardDefinition.Id;
		}
		
		public SlotRewardSnapshot(SlotRewardSnapshot source)
		{
			this.Id = source.Id;
			this.DefinitionId = source.DefinitionId;
		}
	}
	
	
	/// <summary>
	/// Holds the list of player stats. The list is created once and refilled in place by either
	/// TakeSnapshot overload.
	/// </summary>
	[Serializable]
	public class PublicProfileSnapshot
	{
		public List<PlayerStatSnapshot> PlayerStats;
		
		public PublicProfileSnapshot()
		{
			this.PlayerStats = new List<PlayerStatSnapshot>();
		}

		/// <summary>
		/// Clears the list first, then adds a new copy of each stat so the source list is not
		/// shared.
		/// </summary>
		public void TakeSnapshot(PublicProfileSnapshot source)
		{
			this.PlayerStats.Clear();
			
			foreach (PlayerStatSnapshot stat in source.PlayerStats)
			{
				this.PlayerStats.Add(new PlayerStatSnapshot(stat));
			}
		}

		/// <summary>
		/// Builds one stat entry per stat of the live profile, taking its type, score and level.
		/// </summary>
		public void TakeSnapshot(PublicProfile profile)
		{
			this.PlayerStats.Clear();

			foreach (var stat in profile.Stats)
			{
				this.PlayerStats.Add(new PlayerStatSnapshot
				{
					Type = stat.Type,
					Score = stat.Score,
					Level = stat.Level
				});
			}
		}
	}
	
	/// <summary>
	/// Type, score and level of one player stat.
	/// </summary>
	[Serializable]
	public class PlayerStatSnapshot
	{
		public EPlayerStatTypes Type;
		public int Score;
		public int Level;

		public PlayerStatSnapshot() {}
		
		public PlayerStatSnapshot(PlayerStatSnapshot source)
		{
			this.Type = source.Type;
			this.Score = source.Score;
			this.Level = source.Level;
		}
	}
}
