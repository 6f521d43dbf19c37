/*
 * Decides whether one configured bot reaction may fire in the current match state. IsValid runs a
 * chain of gates in a fixed order and stops at the first one that fails: bot Elo, the enabled
 * flag, the bot's grid entry count, its level, its hitpoint fraction, the opponent's possible
 * cast, and the contents of both grids. The grid gate reads the grid model from GlobalContext.
 * There it looks for a token matching a BotTokenDefinition, and for a spell entry that matches a
 * BotSpellDefinition and forms a valid two-entry chain with a neighbour. The remaining fields are
 * exposed through read-only properties for other bot code to read.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Bots.impl;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Assets._SuperSpellSaga.Scripts.GameData.Bots;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BotReaction_", menuName = "SuperSpellSaga/Bots/Bot Reaction")]
public class BotReactionDefinition : ADefinition
{
	[TextArea(3, 6)]
	public string Info;

	[SerializeField]
	private BotSpellDefinition exclusiveSpellControl;

	[SerializeField]
	public ObscuredBool IsReactionEnabled = true;
	public ObscuredInt Priority = 0;
	public ObscuredBool ClaimsPriority = false;
	public ObscuredInt FollowUpCount = 1;

	[AdvancedInspector.RangeValue(1f, 25f)]
	public AdvancedInspector.RangeInt ScrollCount = new AdvancedInspector.RangeInt(1, 25);

	[AdvancedInspector.RangeValue(0f, 1f)]
	public AdvancedInspector.RangeFloat Hitpoints = new AdvancedInspector.RangeFloat(0, 1f);

	[AdvancedInspector.RangeValue(1f, 5f)]
	public AdvancedInspector.RangeInt Level = new AdvancedInspector.RangeInt(1, 5);

	/// <summary>
	/// Applied only when above zero and the bot's profile is a BotPlayerProfile; any other profile
	/// type skips this gate.
	/// </summary>
	public ObscuredInt MinElo = 0;
	public BotSpellDefinition OpponentCast;
	public BotSpellDefinition BotGridSpells;
	public BotSpellDefinition OpponentGridSpells;
	public BotTokenDefinition BotGridTokens;
	public BotTokenDefinition OpponentGridTokens;
	public BotSpellDefinition[] Spells;

	public ObscuredBool CanOverlapActiveCast = true;
	public EBotReactionCastStrategy CastStrategy = EBotReactionCastStrategy.STRONGEST;

	[SerializeField]
	private ObscuredFloat castStrategyNegativeTolerance = -1f;
	[SerializeField]
	private ObscuredFloat castStrategyPositiveTolerance = 1f;
	public BotSpellDefinition IllegalMatchBotSpellDefinition;
	[SerializeField]
	private ObscuredInt maxActiveSpellTicks = -1;

	public BotSpellDefinition ExclusiveSpellControl { get { return this.exclusiveSpellControl; } }

	[SerializeField]
	private ECastSpeeds behaviorCastSpeed;
	[SerializeField]
	private ESpellExecutionSpeeds behaviorExecutionSpeed;
	[SerializeField]
	private ObscuredBool doConsiderReactionTime = true;
	[SerializeField]
	private ObscuredBool capToBotHP = false;
	[SerializeField]
	private ObscuredBool requireDeadly = false;

	public BotReactionDefinition[] FollowupReactions;

	public ObscuredBool CapToBotHp { get { return this.capToBotHP; } }
	public ObscuredBool RequireDeadly { get { return this.requireDeadly; } }
	public ObscuredFloat CastStrategyNegativeTolerance { get { return this.castStrategyNegativeTolerance; } }
	public ObscuredFloat CastStrategyPositiveTolerance { get { return this.castStrategyPositiveTolerance; } }

	public ECastSpeeds BehaviorCastSpeed { get { return this.behaviorCastSpeed; } }
	public ESpellExecutionSpeeds BehaviorExecutionSpeed { get { return this.behaviorExecutionSpeed; } }
	public ObscuredBool DoConsiderReactionTime { get { return this.doConsiderReactionTime; } }
	public ObscuredInt MaxActiveSpellTicks { get { return this.maxActiveSpellTicks; } }

	/// <summary>
	/// The range gates are inclusive at both ends: with ScrollCount 3..10, a bot holding 3 or 10
	/// grid entries passes, and one holding 11 fails.
	/// </summary>
	public ObscuredBool IsValid(BotBehaviourController bot, SuperSpellPlayer opponentPlayer)
	{
		if (this.MinElo > 0)
		{
			var botProfile = bot.Player.PlayerProfile as BotPlayerProfile;
			if (botProfile != null && botProfile.Elo < this.MinElo)
			{
				return false;
			}
		}

		if (!this.IsReactionEnabled)
		{
			return false;
		}

		if (bot.GridEntryCount < this.ScrollCount.min || bot.GridEntryCount > this.ScrollCount.max)
		{
			return false;
		}

		if (bot.Player.Level < this.Level.min || bot.Player.Level > this.Level.max)
		{
			return false;
		}

		// Both operands are cast to float so the fraction is not cut to zero: 30 of 100 hitpoints
		// gives 0.3, which passes a Hitpoints range of 0..0.5 and fails one of 0.5..1.
		var botHpPercent = (float)bot.Player.Hitpoints / (float)bot.Player.MaxHitpoints;
		if (botHpPercent > this.Hitpoints.max || botHpPercent < this.Hitpoints.min)
		{
			return false;
		}

		if (!this.IsOpponentCastValid(bot.Player, opponentPlayer))
		{
			return false;
		}

		// Each side is checked against its own pair of filters, and both sides must pass.
		if (!IsGridValid(bot.Player, this.BotGridTokens, this.BotGridSpells) || !IsGridValid(opponentPlayer, this.OpponentGridTokens, this.OpponentGridSpells))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Only spell identity, category, mana and meta are compared here, because the overload without
	/// a length is used; a null spell or a missing exclusive filter always yields false.
	/// </summary>
	public ObscuredBool ClaimsExclusiveControl(SpellDefinition spell)
	{
		if (spell != null && this.exclusiveSpellControl != null && this.exclusiveSpellControl.Matches(spell))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// A filter left null counts as already satisfied, and with both null the grid is never read.
	/// The two requirements may be met by different entries. The scan returns true as soon as both
	/// hold and false if it ends first.
	/// </summary>
	private static Boolean IsGridValid(SuperSpellPlayer player, BotTokenDefinition botGridTokens, BotSpellDefinition botGridSpells)
	{
		if (botGridTokens != null || botGridSpells != null)
		{
			var matchGridTokens = botGridTokens == null;
			var matchGridSpells = botGridSpells == null;
			IGridModel gridModel = GlobalContext.GetModel<IGridModel>();
			var gridEntries = gridModel.GetGrid(player).GetEntries();
			foreach (var gridEntry in gridEntries)
			{
				if (!matchGridTokens)
				{
					TokenEntryAttachment gridToken = gridEntry.Attachment as TokenEntryAttachment;
					matchGridTokens |= gridToken != null && botGridTokens.Matches(gridToken.Definition);
				}

				if (!matchGridSpells)
				{
					SpellEntryAttachment gridSpell = gridEntry.Attachment as SpellEntryAttachment;
					if (gridSpell != null)
					{
						if (botGridSpells.Matches(gridSpell.Spell.SpellDefinition))
						{
							GridEntrySelector selector = new GridEntrySelector(new AdjacentGridCoordinateSelector());
							// The pooled list is handed back after the neighbour loop so it can be
							// reused; the selector fills it with the entries adjacent to the
							// matched spell entry.
							var selection = ListPool<IGridEntry>.Get();
							selector.SelectEntries(gridEntry.Grid, gridEntry.Coordinates, selection);
							foreach (var adjacentEntry in selection)
							{
								// Once one neighbour forms a valid chain, the remaining neighbours
								// are skipped, although the loop still runs to its end.
								if (!matchGridSpells)
								{
									// The chain holds exactly two entries, the matched spell entry
									// first and then its neighbour, and is judged by the match
									// input model's rule set.
									var spellChain = new SpellChain(player);
									spellChain.Entries.Add(gridEntry);
									spellChain.Entries.Add(adjacentEntry);
									matchGridSpells = GlobalContext.GetModel<IMatchPlayerInputModel>().SpellChainRuleSet.IsSpellChainValid(spellChain, true);
								}
							}
							ListPool<IGridEntry>.Pool(selection);
						}
					}
				}

				if (matchGridTokens && matchGridSpells)
				{
					return true;
				}
			}

			return false;
		}

		return true;
	}

	/// <summary>
	/// With no OpponentCast set, this gate passes. A filter not marked potentially deadly needs a
	/// cast power above zero. A deadly one needs a cast value of at least the bot's current
	/// hitpoints: a value of 40 against 35 hitpoints passes, and 30 does not.
	/// </summary>
	private Boolean IsOpponentCastValid(SuperSpellPlayer botPlayer, SuperSpellPlayer opponentPlayer)
	{
		if (this.OpponentCast != null)
		{
			if (!this.OpponentCast.IsPotentiallyDeadly)
			{
				var castValue = GlobalContext.GetService<BotLogicService>().GetCastPower(opponentPlayer, this.OpponentCast, 0, -1, false);
				return castValue > 0;
			}

			var castDeadlyValue = GlobalContext.GetService<BotLogicService>().GetCastValue(opponentPlayer, this.OpponentCast);
			return castDeadlyValue >= botPlayer.Hitpoints;
		}

		return true;
	}
}
