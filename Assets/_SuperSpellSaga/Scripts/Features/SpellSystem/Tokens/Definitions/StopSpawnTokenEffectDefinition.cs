/*
 * Has no settings of its own; GetEffect creates a new WaveSpawnStopTokenEffect on every call.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
	[CreateAssetMenu(fileName = "TokenEffect_StopSpawn", menuName = "SuperSpellSaga/Tokens/Effects/Stop Spawn")]
	public class StopSpawnTokenEffectDefinition : ATokenEffectDefinition
	{
		public override ITokenEffect GetEffect()
		{
			return new WaveSpawnStopTokenEffect();
		}
	}
}
