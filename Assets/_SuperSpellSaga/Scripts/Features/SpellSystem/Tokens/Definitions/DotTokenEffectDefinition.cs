using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
    /// <summary>
    /// Token that deals a certain amount of damage over a certain period of time
    /// </summary>
    /// <inheritdoc />
    [CreateAssetMenu(fileName = "TokenEffect_DamageOverTime", menuName = "SuperSpellSaga/Tokens/Effects/Damage over time")]
    public class DotTokenEffectDefinition : ATokenEffectDefinition
    {
        /// <summary>
        /// Amount of time (in ticks) the effect persistes
        /// </summary>
        [SerializeField] 
        private ObscuredInt damageTickCount;

        /// <summary>
        /// Amount of damage dealt each tick
        /// </summary>
        [SerializeField]
        private ObscuredInt damagePerTick;

        /// <summary>
        /// Argument order is the tick count first, then damage per tick.
        /// </summary>
        public override ITokenEffect GetEffect()
        {
            return new DotTokenEffect(damageTickCount, damagePerTick);
        }
    }
}
