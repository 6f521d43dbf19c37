/*
 * Builds a LinkChargeBarTokenEffect, which has no configurable data on this asset.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
    /// <inheritdoc />
    [CreateAssetMenu(fileName = "TokenEffect_LinkChargeBar", menuName = "SuperSpellSaga/Tokens/Effects/Link Charge Bar", order = 66)]
    public class LinkChargeBarTokenEffectDefinition : ATokenEffectDefinition
    {
        /// <inheritdoc />
        public override ITokenEffect GetEffect()
        {
            // A new instance is created on every call, so each token gets its own effect object.
            return new LinkChargeBarTokenEffect();
        }
    }
}
