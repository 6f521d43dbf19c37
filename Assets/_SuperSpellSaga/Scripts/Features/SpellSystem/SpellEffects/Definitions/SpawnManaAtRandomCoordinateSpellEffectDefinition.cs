/*
 * Clears count grid coordinates and then spawns mana cards on exactly those coordinates. The clear
 * step is wrapped in OnSpellEffectSuccessfullSpellEffect, and GetSpawnManaSpellEffect reads the
 * cleared coordinates from its result.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
	[CreateAssetMenu(fileName = "SpellEffect_SpawnManaAtRandomCoordinate", menuName = "SuperSpellSaga/Spells/Effects/Spawn Mana At Random Coordinate", order = 83)]
	public class SpawnManaAtRandomCoordinateSpellEffectDefinition : ASpellEffectDefinition
	{
		[SerializeField] private ManaDefinition[] spawnManaTypes;

		/// <summary>
		/// Used both for clearing and for spawning, so the two steps are asked for the same number.
		/// </summary>
		[SerializeField] private ObscuredInt count = 1;

		/// <summary>
		/// Passed to the clear step, not the spawn step; spawned mana comes from spawnManaTypes.
		/// </summary>
		[SerializeField] private ManaDefinition manaType;

		[SerializeField] private ESpawnSources spawnSource;
		
		[SerializeField] private EDestructionSources destructionSource;
		
		public override ISpellEffect GetEffect()
		{
			return new OnSpellEffectSuccessfullSpellEffect(
				new ClearGridCoordinateSpellEffect(
					count,
					destructionSource,
					manaType
				),
				GetSpawnManaSpellEffect
			);
		}

		/// <summary>
		/// The direct cast throws InvalidCastException if the result is any other type, so this
		/// follow-up is only valid after a ClearGridCoordinateSpellEffect.
		/// </summary>
		private ISpellEffect GetSpawnManaSpellEffect(ISpellEffectResult result)
		{
			return new SpawnManaCardSpellEffect(
				spawnManaTypes,
				count,
				spawnSource,
				((ClearCoordinateSpellEffectResult) result).coordinates
			);
		}
	}
}
