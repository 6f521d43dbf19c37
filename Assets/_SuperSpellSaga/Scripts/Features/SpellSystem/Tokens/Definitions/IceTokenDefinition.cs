using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
    /// <summary>
    /// Clears the board. Options for delay and damage for token destruction and board damage.
    /// </summary>
    /// <inheritdoc />
    [CreateAssetMenu(fileName = "TokenEffect_Ice", menuName = "SuperSpellSaga/Tokens/Effects/Ice")]
    public class IceTokenDefinition : ATokenEffectDefinition
    {
        [SerializeField]
        private ObscuredInt clearEffectDelay = 1;

        [SerializeField]
        private ObscuredInt clearBoardDamage = 0;

        public override ITokenEffect GetEffect()
        {
            // Argument order is damage first, then delay, which is the reverse of the field order.
            return new IceTokenEffect(clearBoardDamage, clearEffectDelay);
        }
    }
}
