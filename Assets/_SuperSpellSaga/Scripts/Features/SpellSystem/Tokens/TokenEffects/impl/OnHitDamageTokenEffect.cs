/*
 * Deals delayed, level-scaled damage with a percentage chance whenever the token's owner is
 * reported as receiving damage, and can also reset the token's timer. AttachTo and Detach add and
 * remove the listener on the player-damage signal. OnDamageTaken filters the hit, rolls the
 * chance, queues the damage a few match ticks ahead, and dispatches the timer resets. The damage
 * request names the token's owner in both of its player slots.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    public class OnHitDamageTokenEffect : ATokenEffect
    {
        /// <summary>
        /// Offset in match ticks between a successful roll and the moment the damage is dealt. It
        /// is static, so every instance shares it.
        /// </summary>
        private static readonly ObscuredInt damageDelay = 5;

        private readonly ObscuredInt damage;
        private readonly ObscuredInt chance;
        private readonly ObscuredBool resetTokenTimerOnHit;
        private readonly ObscuredBool resetTokenTimerOnTokenDamage;
        private readonly ObscuredBool acceptOpponentDamageOnly;

        public OnHitDamageTokenEffect(ObscuredInt damage, ObscuredInt chance, ObscuredBool resetTokenTimerOnHit, ObscuredBool resetTokenTimerOnTokenDamage, ObscuredBool acceptOpponentDamageOnly)
        {
            this.damage = damage;
            this.chance = chance;
            this.resetTokenTimerOnHit = resetTokenTimerOnHit;
            this.resetTokenTimerOnTokenDamage = resetTokenTimerOnTokenDamage;
            this.acceptOpponentDamageOnly = acceptOpponentDamageOnly;
        }

        protected override void AttachTo(Features.GridSystem.Scrolls.impl.TokenEntryAttachment token)
        {
            GlobalContext.GetSignal<Features.PlayerSystem.Signals.PlayerReceivedDamageSignal>().AddListener(OnDamageTaken);
            base.AttachTo(token);
        }

        protected override void Detach(bool isCleanupOnly)
        {
            GlobalContext.GetSignal<Features.PlayerSystem.Signals.PlayerReceivedDamageSignal>().RemoveListener(OnDamageTaken);
            base.Detach(isCleanupOnly);
        }

        private void OnDamageTaken(SpellSystem.VOs.DamageResult player)
        {
            if (token.Owner == player.Target)
            {
                // With acceptOpponentDamageOnly set, damage whose dealer is also its target is
                // dropped here. Neither the roll nor the resetTokenTimerOnHit reset below happens
                // for such a hit.
                if (acceptOpponentDamageOnly && player.DamageDealer == player.Target)
                {
                    return;
                }
                // Range(0, 100) yields 0..99, so a chance of 100 always succeeds and a chance of
                // 0 never does. The roll uses the target's match randomizer, not a shared one.
                if (GlobalContext.GetModel<MatchArena.Models.IMatchRandomizeModel>()
                        .GetRandomizer(player.Target).Range(0, 100) < chance)
                {
                    // The power is computed now from the token's current level, and the lambda
                    // captures the finished request. A level change during the delay therefore
                    // does not alter the amount.
                    var dmg = SpellDefinition.GetCalculatedPower(token.TokenLevel, damage);
                    var damageVo =
                        Features.SpellSystem.VOs.DealDamageVO.Create(token.Owner, token.Owner, dmg, new DamageSystem.DamageSources.TokenDamageSource(token.Definition));

                    // A roll on tick 200 queues the damage for tick 205. EffectApplied and the
                    // optional reset below fire at once, before the damage lands.
                    GlobalContext.GetService<MatchSystem.Services.MatchTickService>().ExecuteInTick(
                        GlobalContext.GetModel<MatchSystem.Models.api.IMatchStateModel>().CurrentTick + damageDelay,
                        () =>
                        {
                            GlobalContext.GetService<SpellSystem.DamageSystem.Services.MatchDamageService>().DealDamage(damageVo);
                            return;
                        });
                    FireEvent(Features.SpellSystem.Tokens.Helpers.ETokenEvents.EffectApplied);
                    // If both reset flags are set and the roll succeeds, ResetTokenTimerSignal is
                    // dispatched twice for the same hit.
                    if (resetTokenTimerOnTokenDamage)
                    {
                        GlobalContext.GetSignal<Tokens.Signals.ResetTokenTimerSignal>().Dispatch(token);
                    }
                }

                // Runs for every hit on the owner that got past the self-damage check, whether the
                // roll succeeded or not.
                if (resetTokenTimerOnHit)
                {
                    GlobalContext.GetSignal<Tokens.Signals.ResetTokenTimerSignal>().Dispatch(token);
                }
            }
        }
    }
}
