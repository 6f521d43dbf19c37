/*
 * ScriptableObject asset for one kind of token. It holds separate event presentation configs for
 * the local player and the opponent, an effect definition and a transform for candidate visuals.
 * InstantiateEffect returns whatever the effect definition's GetEffect returns. If no effect
 * definition is assigned, it throws a NullReferenceException.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
	public class TokenMatchDefinition : ScriptableObject
	{
        [SerializeField] private TokenEventConfig localPlayerEventConfig;
        [SerializeField] private TokenEventConfig opponentEventConfig;

        [SerializeField] private ATokenEffectDefinition effectDefinition;
        
        [SerializeField] private Transform candidateVisuals;

        public TokenEventConfig LocalPlayerEventConfig => localPlayerEventConfig;

        public TokenEventConfig OpponentEventConfig => opponentEventConfig;

        public ITokenEffect InstantiateEffect()
		{
			return effectDefinition.GetEffect();
		}
		
        public Transform CandidateVisuals => candidateVisuals;
	}
}
