/*
 * Adds a spell power modifier through the base class. While attached, it also destroys its own
 * grid entry as soon as its owner takes any positive damage. It subscribes to the global
 * player-damage signal on attach and unsubscribes before the base detach runs.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
    using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
    using GameUtilities.Communication.Registries.impl;

    public class ChiTokenEffect : SpellPowerModifierTokenEffect
    {
        public ChiTokenEffect(ISpellPowerModifier spellPowerModifier) : base(spellPowerModifier)
        {
        }

        protected override void AttachTo(TokenEntryAttachment token)
        {
            base.AttachTo(token);

            GlobalContext.GetSignal<PlayerReceivedDamageSignal>()
                         .AddListener(OnDamageTaken);
        }

        protected override void Detach(bool isCleanupOnly)
        {
            GlobalContext.GetSignal<PlayerReceivedDamageSignal>()
                         .RemoveListener(OnDamageTaken);

            base.Detach(isCleanupOnly);
        }

        private void OnDamageTaken(DamageResult damageVo)
        {
            // A hit that applies 0 damage leaves the token in place, and damage dealt to any other
            // player is ignored.
            if (token != null && (int)damageVo.AppliedDamage > 0 && token.Owner == damageVo.Target)
            {
                // The token destroys its own grid entry with source Effect, credited to its owner
                // and carrying its own mana type.
                GlobalContext.GetSignal<DestroyGridEntrySignal>()
                             .Dispatch(token.GridEntry, new Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs.GridEntryDestroyEventVO(Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers.EDestructionSources.Effect, token.Owner, token.ManaType));
            }
        }
    }
}
