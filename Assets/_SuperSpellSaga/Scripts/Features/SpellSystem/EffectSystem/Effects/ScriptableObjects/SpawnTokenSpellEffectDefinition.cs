/*
 * Builds an effect that spawns count tokens of tokenToSpawn, tagged with the configured spawn
 * source, as the only member of a SpellEffectSequence. GridCoordinates.Undefined is passed as the
 * position, so this definition gives the spawn effect no fixed cell.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects
{
	[CreateAssetMenu(fileName = "SpellEffect_SpawnToken", menuName = "SuperSpellSaga/Spells/Effects/Spawn token", order = 83)]
    public class SpawnTokenSpellEffectDefinition : ASpellEffectDefinition
	{
		[SerializeField]
        private ESpawnSources source = ESpawnSources.Effect;

        [SerializeField]
		private TokenDefinition tokenToSpawn = default;

		/// <summary>
		/// New assets default to a count of 1 and the Effect source.
		/// </summary>
		[SerializeField]
		private ObscuredInt count = 1;

		public override ISpellEffect GetEffect()
		{
            return new SpellEffectSequence(
                new SpawnTokenSpellEffect(source, tokenToSpawn, count, GridCoordinates.Undefined)
                );
		}
	}
}
