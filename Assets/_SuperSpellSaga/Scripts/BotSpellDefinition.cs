/*
 * A filter asset that decides whether a SpellDefinition fits a bot rule. Exclusions are checked
 * first: category, mana whitelist and excluded meta. Then inclusions are checked, where either a
 * listed spell type or any of the implicit effect meta is enough.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;

[CreateAssetMenu(fileName = "BotSpell_", menuName = "SuperSpellSaga/Bots/Bot Spell")]
public class BotSpellDefinition : ScriptableObject
{
	[SerializeField]
	[FormerlySerializedAs("ImplicitSpells")]
	public EEffectMetaInformation[] ImplicitEffects;
	[SerializeField]
	public EEffectMetaInformation[] ExcludedMeta;

	[SerializeField]
	public ManaDefinition[] Mana;

	public SpellDefinition[] SpellTypes;

	[SerializeField]
	public ObscuredInt MaxLength = int.MaxValue;
	[SerializeField]
	public ObscuredInt MinXP = 0;
	[SerializeField]
	private SpellCategoryDefinition[] excludedSpellCategories;

	public IEnumerable<SpellCategoryDefinition> ExcludedSpellCategories { get { return this.excludedSpellCategories; } }

	public ObscuredBool IsPotentiallyDeadly = false;

	/// <summary>
	/// The length bounds are inclusive: with MinXP 2 and MaxLength 5, lengths 2 to 5 go on to the
	/// definition check. The default MaxLength of int.MaxValue leaves no upper bound.
	/// </summary>
	public bool Matches(SpellDefinition spellDefinition, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt spellLength)
	{
		if (spellLength < this.MinXP || spellLength > this.MaxLength)
		{
			return false;
		}

		return this.Matches(spellDefinition);
	}

	/// <summary>
	/// A null spell never matches. A spell that survives every exclusion matches when the inclusion
	/// lists are both empty, or when its Id is listed in SpellTypes, or when it carries the
	/// implicit meta.
	/// </summary>
	public bool Matches(SpellDefinition spellDefinition)
	{
		if (spellDefinition != null)
		{
			foreach (var spellCategory in this.excludedSpellCategories)
			{
				if (spellCategory != null && spellCategory.Id == spellDefinition.Category.Id)
				{
					return false;
				}
			}

			if (this.Mana != null && this.Mana.Length > 0)
			{
				var matchesMana = false;
				foreach (var mana in this.Mana)
				{
					matchesMana |= mana.Id == spellDefinition.ManaType.Id;
				}

				if (!matchesMana)
				{
					return false;
				}
			}

			if (this.ExcludedMeta != null && this.ExcludedMeta.Length > 0 && spellDefinition.HasMeta(this.ExcludedMeta))
			{
				return false;
			}


			// With no spell types and no implicit effects configured, the filter accepts every
			// spell that survived the exclusions above.
			if (this.ImplicitEffects.Length == 0 && this.SpellTypes.Length == 0)
			{
				return true;
			}

			if (this.SpellTypes != null)
			{
				foreach (var spellType in this.SpellTypes)
				{
					if (spellType.Id == spellDefinition.Id)
					{
						return true;
					}
				}
			}

			if (this.ImplicitEffects != null && this.ImplicitEffects.Length > 0 && spellDefinition.HasMeta(this.ImplicitEffects))
			{
				return true;
			}

		}
		return false;
	}
}
