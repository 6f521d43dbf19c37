/*
 * Gathers the game's definition databases in one asset and adds lookups over the world map. Areas
 * form a singly linked chain that starts at firstArea and follows NextArea. Each area holds Stages
 * and each stage holds MapSlots, so every lookup walks the chain in order and returns the first
 * match it finds. Index lookups recurse along the same chain.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.DeckBuilding.Models;
using Assets._SuperSpellSaga.Scripts.Features.Icons;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Database;
using _SuperSpellSaga.Scripts.Emotes.Emotes.impl;
using Assets._SuperSpellSaga.Scripts.GameData;
using Assets._SuperSpellSaga.Scripts.GameData.Bots;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "SuperSpellSaga/Database/Game Database")]
public class GameDatabase : ScriptableObject
{
	[SerializeField]
	private GameDataDefinition gameData;

	public SpellDatabase SpellDatabase;
	public SpellTreeDatabase SpellTreeDatabase;
	public EmoteDatabase EmoteDatabase;

	[SerializeField]
	private GameModeDatabase gameModeDatabase;
	[SerializeField]
	private List<RewardDefinition> rewardDefinitions;
	[SerializeField]
	private AreaDefinition firstArea;
	[SerializeField]
	private AchievementDatabase achievementDatabase;
	[SerializeField]
	private EndgameDatabase endgameDatabase;
	[SerializeField]
	private ClanIconDatabase clanIconDatabase;
	[SerializeField]
	private ClanRegionDatabase clanRegionDatabase;
	[SerializeField]
	private UserDefinition userSetup;

	public BotDatabase BotDatabase;
	public CharacterDatabase CharacterDatabase;

	public MatchCategoryDatabase MatchCategoryDatabase;
	[SerializeField]
	private ShopDatabase shopDatabase;

	public GameDataDefinition GameData { get { return this.gameData; } }
	public GameModeDatabase GameModeDatabase { get { return this.gameModeDatabase; } }
	public AreaDefinition FirstArea { get { return this.firstArea; } }
	public UserDefinition UserSetup { get { return this.userSetup; } }
	public AchievementDatabase AchievementDatabase { get { return this.achievementDatabase; } }
	public EndgameDatabase EndgameDatabase { get { return this.endgameDatabase; } }
	public ClanIconDatabase ClanIconDatabase { get { return this.clanIconDatabase; } }
	public ClanRegionDatabase ClanRegionDatabase { get { return this.clanRegionDatabase; } }
	public List<RewardDefinition> RewardDefinitions
	{
		get { return this.rewardDefinitions; }
		set { this.rewardDefinitions = value; }
	}
	public ShopDatabase ShopDatabase { get { return this.shopDatabase; } }

	/// <summary>
	/// Returns null when the list is null; otherwise List.Find gives the first definition with that
	/// id, or null when none has it.
	/// </summary>
	public RewardDefinition GetRewardDefinition(Int32 id)
	{
		if (this.RewardDefinitions == null)
		{
			return null;
		}

		return this.RewardDefinitions.Find((def) => {
			return def.Id == id;
		});
	}

	/// <summary>
	/// Areas are compared by Id in chain order, and null is returned when the chain ends without a
	/// match.
	/// </summary>
	public AreaDefinition GetAreaDefinition(Int32 id)
	{
		AreaDefinition areaDefinition = this.FirstArea;
		while (areaDefinition != null)
		{
			if (areaDefinition.Id == id)
			{
				return areaDefinition;
			}

			areaDefinition = areaDefinition.NextArea;
		}

		return null;
	}

	/// <summary>
	/// Every stage of one area is searched before moving on to the next area, so when two stages
	/// share an id, the one in the earlier area wins.
	/// </summary>
	public StageDefinition GetStageDefinition(Int32 id)
	{
		AreaDefinition areaDefinition = this.FirstArea;
		while (areaDefinition != null)
		{
			StageDefinition stageDefinition = areaDefinition.Stages.Find((stage) =>
			{
				return stage.Id == id;
			});

			if (stageDefinition != null)
			{
				return stageDefinition;
			}

			areaDefinition = areaDefinition.NextArea;
		}

		return null;
	}

	/// <summary>
	/// The search goes one level deeper than the stage lookup: areas, then stages, then map slots,
	/// returning the first slot whose Id matches.
	/// </summary>
	public MapSlotDefinition GetMapSlotDefinition(Int32 id)
	{
		AreaDefinition areaDefinition = this.FirstArea;
		while (areaDefinition != null)
		{
			foreach (var stage in areaDefinition.Stages)
			{
				MapSlotDefinition mapSlotDefinition = stage.MapSlots.Find((mapSlot) =>
				{
					return mapSlot.Id == id;
				});

				if (mapSlotDefinition != null)
				{
					return mapSlotDefinition;
				}
			}
			areaDefinition = areaDefinition.NextArea;
		}

		return null;
	}

	/// <summary>
	/// Matching is done by Id, not by reference, so a different instance that carries the same id
	/// still resolves to the area holding that slot.
	/// </summary>
	public AreaDefinition GetMapSlotAreaOwner(MapSlotDefinition mapSlotDefinition)
	{
		AreaDefinition areaDefinition = this.FirstArea;
		while (areaDefinition != null)
		{
			foreach (var stage in areaDefinition.Stages)
			{
				MapSlotDefinition mapSlot = stage.MapSlots.Find((mapSlot2) =>
				{
					return mapSlot2.Id == mapSlotDefinition.Id;
				});

				if (mapSlot != null)
				{
					return areaDefinition;
				}
			}
			areaDefinition = areaDefinition.NextArea;
		}

		return null;
	}

	public ObscuredInt GetAreaIndex(Int32 areaId)
	{
		return this.GetAreaIndex(areaId, this.firstArea);
	}

	/// <summary>
	/// Gives the zero-based position in the chain. For the chain A(5) -&gt; B(9) -&gt; C(2), asking
	/// for id 2 returns 0 at C, then adds 1 at B and 1 at A, for a result of 2. When no area
	/// matches, the last area returns int.MinValue and each earlier area adds one, so the result
	/// stays far below zero.
	/// </summary>
	private ObscuredInt GetAreaIndex(Int32 areaId, AreaDefinition currentArea)
	{
		if (areaId == currentArea.Id)
		{
			return 0;
		}

		if (currentArea.NextArea == null)
		{
			return int.MinValue;
		}

		return this.GetAreaIndex(areaId, currentArea.NextArea) + 1;
	}

	public ObscuredInt GetCharacterAreaIndex(Int32 characterDefinitionId)
	{
		return this.GetCharacterAreaIndex(characterDefinitionId, this.firstArea);
	}

	/// <summary>
	/// Uses the same counting as the area index, but the first area whose HasHeroUnlocked accepts
	/// the character ends the walk.
	/// </summary>
	private ObscuredInt GetCharacterAreaIndex(Int32 characterDefinitionId, AreaDefinition area)
	{
		if (area.HasHeroUnlocked(characterDefinitionId))
		{
			return 0;
		}

		if (area.NextArea == null)
		{
			return int.MinValue;
		}

		return this.GetCharacterAreaIndex(characterDefinitionId, area.NextArea) + 1;
	}
}
