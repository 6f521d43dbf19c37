/*
 * Forwards category, mana and meta filters plus a count and spawn source to
 * SpawnSpellCopySpellEffect. All selection work happens in that effect.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
	[CreateAssetMenu(fileName = "SpellEffect_SpawnSpellCopy", menuName = "SuperSpellSaga/Spells/Effects/Spawn/Copy from Deck", order = 67)]
	public class SpawnSpellCopySpellEffectDefinition : ASpellEffectDefinition
	{
		[SerializeField] private SpellCategoryDefinition[] categories;

		[SerializeField] private ManaDefinition[] manaTypes;

		[SerializeField] private EEffectMetaInformation[] meta;

		/// <summary>
		/// Passed as is; no lower bound is enforced here.
		/// </summary>
		[SerializeField] private ObscuredInt count;

		[SerializeField] private ESpawnSources source;

		public override ISpellEffect GetEffect()
		{
			return new SpawnSpellCopySpellEffect(categories, manaTypes, meta, count, source);
		}
	}
}
