using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.CastingEffectOverrides.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.CastingEffectOverrides.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
    /// <summary>
    /// Karnak token that blesses next action with power boost and token spawn.
    /// </summary>
    [CreateAssetMenu(fileName = "TokenEffect_SpellPowerModifier", menuName = "SuperSpellSaga/Tokens/Effects/EarthLight Aura")]
    public class EarthLightAuraTokenDefinition : ATokenEffectDefinition
    {
        /// <summary>
        /// How much the token is going to be boosted.
        /// </summary>
        [SerializeField]
        private ObscuredInt elementModifier;
        
        /// <summary>
        /// Token that will spawn after the tapped token effect.
        /// </summary>
        [SerializeField]
        private TokenDefinition followupTokenDefinition;

        /// <inheritdoc />
        public override ITokenEffect GetEffect()
        {
            // The followup token definition is passed into the effect together with the boost
            // value.
            return new EarthLightAuraTokenEffect(elementModifier, followupTokenDefinition);
        }
    }
}
