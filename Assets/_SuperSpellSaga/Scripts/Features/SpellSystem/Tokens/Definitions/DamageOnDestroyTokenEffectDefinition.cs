using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
    /// <summary>
    /// Token that deals damage whenever this token is destroyed for any reason other than it being destroyed by this token.
    /// </summary>
    /// <inheritdoc />
    [CreateAssetMenu(fileName = "TokenEffect_DamageOnDestroy", menuName = "SuperSpellSaga/Tokens/Effects/Damage On Destroy")]
    public class DamageOnDestroyTokenEffectDefinition : ATokenEffectDefinition
    {
        [SerializeField]
        private ObscuredInt damage;

        public override ITokenEffect GetEffect()
        {
            // A new effect is created on each call from the asset's current damage value.
            return new DamageOnDestroyTokenEffect(damage);
        }
    }
}
