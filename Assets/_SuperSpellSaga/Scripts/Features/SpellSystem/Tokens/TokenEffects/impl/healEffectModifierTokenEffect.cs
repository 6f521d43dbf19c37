/*
 * While attached, this registers its heal-effect modifier for the token's owner by dispatching the
 * add signal, and it dispatches the remove signal on every detach, cleanup-only or not. It also
 * listens for the heal-damaged-player signal and fires EffectApplied whenever the owner is the
 * target, so the token reports each time the modifier comes into play.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.HealEffectModifiers;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Signals;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Helpers;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
    using GameUtilities.Communication.Registries.impl;

    public class HealEffectModifierTokenEffect : ATokenEffect
    {
        private readonly AHealEffectModifier modifier;

        public HealEffectModifierTokenEffect(AHealEffectModifier modifier)
        {
            this.modifier = modifier;
        }

        protected override void AttachTo(TokenEntryAttachment token)
        {
            // The modifier is sent by signal rather than stored here, so whatever handles that
            // signal owns its application.
            GlobalContext.GetSignal<AddHealEffectModifierSignal>()
                         .Dispatch(token.Owner, modifier);
            GlobalContext.GetSignal<HealDamagedPlayerSignal>()
                         .AddListener(OnHealDamagedPlayer);
        }

        protected override void Detach(bool isCleanupOnly)
        {
            GlobalContext.GetSignal<RemoveHealEffectModifierSignal>()
                         .Dispatch(token.Owner, modifier);

            GlobalContext.GetSignal<HealDamagedPlayerSignal>()
                         .RemoveListener(OnHealDamagedPlayer);

            base.Detach(isCleanupOnly);
        }

        private void OnHealDamagedPlayer(DamageResult damageResult)
        {
            // Heals for other players do not fire the event.
            if (damageResult.Target == token.Owner)
            {
                FireEvent(ETokenEvents.EffectApplied);
            }
        }
    }
}
