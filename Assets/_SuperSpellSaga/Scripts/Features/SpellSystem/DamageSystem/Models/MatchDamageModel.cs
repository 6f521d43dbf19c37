/*
 * Keeps per-match damage state: for each player a list of damage modifiers, a list of token
 * effects and an anchor-based immortality flag, plus a history of damage results. Every per-player
 * call goes through GetPlayerData, so each player's state lives in one dictionary entry. Stored
 * results are searched newest-first to find the latest hit, optionally narrowed by target, spell
 * category level and whether damage was received.
 */
using System;
using System.Collections.Generic;
using ClassExtensions.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Entities.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.DamageSources;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Common.impl;
using GameUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Models
{
	public class MatchDamageModel : IMatchDamageModel
	{
		/// <summary>
		/// Players are matched by SuperSpellPlayerComparer, not by default equality.
		/// </summary>
		private readonly Dictionary<SuperSpellPlayer, PlayerData> playerEntries;
		/// <summary>
		/// Results are kept in the order StoreDamageResult received them, so the newest is last.
		/// </summary>
		private readonly List<DamageResult> damageResults = new List<DamageResult>();

		public MatchDamageModel()
		{
			this.playerEntries = new Dictionary<SuperSpellPlayer, PlayerData>(SuperSpellPlayerComparer.Instance);
		}

		public void AddModifier(SuperSpellPlayer player, IDamageModifier modifier)
		{
			GetPlayerData(player).DamageModifiers.Add(modifier);
		}

		private PlayerData GetPlayerData(SuperSpellPlayer player)
		{
			return playerEntries.GetOrAdd(player);
		}

		public void RemoveModifier(SuperSpellPlayer player, IDamageModifier modifier)
		{
			GetPlayerData(player).DamageModifiers.Remove(modifier);
		}

		/// <summary>
		/// Returns the live list held in PlayerData, so changes made by the caller change the
		/// model's modifiers.
		/// </summary>
		public List<IDamageModifier> GetModifiers(SuperSpellPlayer player)
		{
			return GetPlayerData(player).DamageModifiers;
		}

		public void AddTokenEffect(SuperSpellPlayer player, ITokenEffect effect)
		{
			GetPlayerData(player).TokenEffects.Add(effect);
		}

		public void RemoveTokenEffect(SuperSpellPlayer player, ITokenEffect effect)
		{
			GetPlayerData(player).TokenEffects.Remove(effect);
		}

		public void AddImmortality(SuperSpellPlayer player, object anchor)
		{
			UpdateImmortality(player, anchor, true);
		}

		public void RemoveImmortality(SuperSpellPlayer player, object anchor)
		{
			UpdateImmortality(player, anchor, false);
		}

		private void UpdateImmortality(SuperSpellPlayer player, object anchor, bool isImmortal)
		{
			// Add and Remove differ only in the value written for the given anchor, so a removal
			// affects the entry for that same anchor object.
			AnchoredBool immortalityToken = GetPlayerData(player).IsImmortal;

			immortalityToken.SetValue(anchor, isImmortal);
		}

		public bool IsPlayerImmortal(SuperSpellPlayer player)
		{
			// Relies on AnchoredBool converting implicitly to bool.
			return GetPlayerData(player).IsImmortal;
		}

		public List<ITokenEffect> GetEffects(SuperSpellPlayer player, Type effectType)
		{
			PlayerData playerData = GetPlayerData(player);

			List<ITokenEffect> tokenEffects = new List<ITokenEffect>(playerData.TokenEffects.Count);

			foreach (ITokenEffect tokenEffect in playerData.TokenEffects)
			{
				// This is an exact type match: an effect whose type only derives from effectType
				// is not returned.
				if (tokenEffect.GetType() == effectType)
				{
					tokenEffects.Add(tokenEffect);
				}
			}

			return tokenEffects;
		}

		public void StoreDamageResult(DamageResult damageResult)
		{
			damageResults.Add(damageResult);
		}

		/// <summary>
		/// Passes a null player, which means results for any target are considered.
		/// </summary>
		public DamageResult GetLatestDamageResult(bool requiresReceivedDamage)
		{
			return GetLatestDamageResult(null, requiresReceivedDamage);
		}

		public DamageResult GetLatestDamageResult(SuperSpellPlayer player, bool requiresReceivedDamage)
		{
			return GetLatestDamageResult(player, null, requiresReceivedDamage);
		}

		public DamageResult GetLatestDamageResult(SuperSpellPlayer player, SpellCategoryDefinition category, bool requiresReceivedDamage)
		{
			// Walks backward: with three results the loop reads indices 2, 1 and 0, and it returns
			// the first result that passes every check, or null when none does.
			int i = damageResults.Count;
			while (i-- > 0)
			{
				DamageResult damageResult = damageResults[i];

				// Skips results whose received damage is zero or below.
				if (requiresReceivedDamage && (int)damageResult.ReceivedDamage <= 0)
					continue;

				if (category != null)
				{
					// With a category, only spell damage whose spell category level is at least
					// category.Level counts. For level 2, spells of level 2 or 3 pass, while level
					// 1 spells and non-spell sources are skipped.
					if (!(damageResult.Source is SpellDamageSource spellDamageSource) || spellDamageSource.Spell.SpellDefinition.Category.Level < category.Level)
					{
						continue;
					}
				}

				// The target is compared with ==, not with the comparer used by the dictionary.
				if (player == null || damageResults[i].Target == player)
				{
					return damageResults[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Holds one player's state; immortality starts false and both lists start empty.
		/// </summary>
		private class PlayerData
		{
			public readonly AnchoredBool IsImmortal;
			public readonly List<IDamageModifier> DamageModifiers;
			public readonly List<ITokenEffect> TokenEffects;

			public PlayerData()
			{
				IsImmortal = new AnchoredBool(false);
				DamageModifiers = new List<IDamageModifier>();
				TokenEffects = new List<ITokenEffect>();
			}
		}
	}
}
