using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
    /// <summary>
    /// Increases spell's applied power by looking at owner's remaining mana.
    /// </summary>
    [CreateAssetMenu(fileName = "TokenEffect_Chi", menuName = "SuperSpellSaga/Tokens/Effects/Chi")]
    public class ChiTokenEffectDefinition : ATokenEffectDefinition
    {
        /// <summary>
        /// Passed together with the divisor, as a pair, to ChiSpellpowerModifier.
        /// </summary>
        [SerializeField]
        private ObscuredInt multiplier;
        
        [SerializeField]
        private ObscuredInt divisor;

        public override ITokenEffect GetEffect()
        {
            //Establish formula for calculation:
            return new ChiTokenEffect(
                //Set this spell's ChiSpellpower modifier to this value
                new ChiSpellpowerModifier(multiplier, divisor));
        }
    }
}
