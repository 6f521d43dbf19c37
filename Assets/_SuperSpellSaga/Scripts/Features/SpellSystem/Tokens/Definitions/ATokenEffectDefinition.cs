/*
 * Base type for token effect definitions: each is a ScriptableObject asset whose GetEffect builds
 * the runtime ITokenEffect for a token.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
    public abstract class ATokenEffectDefinition : ScriptableObject
    {
        public abstract ITokenEffect GetEffect();
    }
}
