/*
 * Each time the token's owner is healed, this effect heals that player again by the token's
 * level-scaled heal amount and then reports EffectApplied. If the flag is set, it first dispatches
 * a signal to reset the token's timer. A lock flag guards the handler: if the extra heal re-enters
 * it, the nested call returns without healing again, so heals cannot chain without end.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Signals;
    using GameUtilities.Communication.Registries.impl;
    using CodeStage.AntiCheat.ObscuredTypes;

    public class HealOnHealedTokenEffect : AOnHealedTokenEffect
    {
        private readonly ObscuredInt healAmount;
        private readonly ObscuredBool resetTimerOnHeal;
        private readonly ObscuredInt healDelayTicks = 4;
        private ObscuredBool isEffectLocked = false;

        public HealOnHealedTokenEffect(ObscuredInt healAmount,
            ObscuredBool resetTimerOnHeal)
        {
            this.healAmount = healAmount;
            this.resetTimerOnHeal = resetTimerOnHeal;
        }

        protected override void OnOwnerHealed(PlayerHealVO heal)
        {
            // The handler does nothing until the effect is attached to a token.
            if (token == null)
            {
                return;
            }

            if (isEffectLocked)
            {
                return;
            }
                        
            isEffectLocked = true;

            if (resetTimerOnHeal)
            {
                GlobalContext.GetSignal<ResetTokenTimerSignal>()
                             .Dispatch(token);
            }

            // GetCalculatedPower scales the configured heal amount by the token's level, and the
            // result is cast to int for Heal.
            var power = (int)SpellDefinition.GetCalculatedPower(token.TokenLevel, healAmount);
            heal.Player.Heal(power);

            isEffectLocked = false;

            FireEvent(Helpers.ETokenEvents.EffectApplied);
        }
    }
}
