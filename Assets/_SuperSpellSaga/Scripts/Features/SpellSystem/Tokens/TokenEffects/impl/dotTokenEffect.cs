/*
 * On each tick that the base class drives, this deals level-scaled damage from the token's creator
 * to its owner. The constructor hands the tick count to the base class.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.DamageSources;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Services;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
    using GameUtilities.Communication.Registries.impl;
    using CodeStage.AntiCheat.ObscuredTypes;

    public class DotTokenEffect : TickingTokenEffect
    {
        private readonly ObscuredInt damagePerTick;

        public DotTokenEffect(ObscuredInt damageTickCount, ObscuredInt damagePerTick) : base(damageTickCount)
        {
            this.damagePerTick = damagePerTick;
        }

        protected override void Tick()
        {
            // The base tick bookkeeping runs before this tick's damage is dealt.
            base.Tick();

            // Damage is recomputed on every tick, so it uses the token's level at the time of that
            // tick.
            var damage = SpellDefinition.GetCalculatedPower(token.TokenLevel, damagePerTick);
            var damageVo = DealDamageVO.Create(token.Creator, token.Owner, damage, new TokenDamageSource(token.Definition));

            GlobalContext.GetService<MatchDamageService>()
                         .DealDamage(damageVo);
        }
    }
}
