/*
 * Asset that produces a fresh immortality token effect each time an effect is requested.
 */
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;

[CreateAssetMenu(fileName = "TokenEffect_Immortality", menuName = "SuperSpellSaga/Tokens/Effects/Immortality" )]
public class ImmortalityTokenDefinition : ATokenEffectDefinition
{
    /// <summary>
    /// A new instance is returned on every call, so no effect state is shared between tokens.
    /// </summary>
    public override ITokenEffect GetEffect()
    {
        return new ImmortalityTokenEffect();
    }
}
