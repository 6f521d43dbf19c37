/*
 * Heals the token's owner once, after a hit leaves them at zero or fewer hitpoints, then consumes
 * the token. While attached, the owner is registered with the damage model's immortality, keyed by
 * this effect. On such a hit the effect stops listening, heals by a level-scaled amount, drops
 * that immortality entry and dispatches destruction of the token's grid entry. Detach removes the
 * immortality unless the detach is only a cleanup, and always drops the listener.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    public class ReviveTokenEffect : ATokenEffect
    {
        private readonly int reviveHealth;
        private readonly int delayInTicks;

        public ReviveTokenEffect(int reviveHealth, int delayInTicks)
        {
            this.reviveHealth = reviveHealth;
            this.delayInTicks = delayInTicks;
        }

        protected override void AttachTo(Features.GridSystem.Scrolls.impl.TokenEntryAttachment token)
        {
            base.AttachTo(token);
            GlobalContext.GetModel<IMatchDamageModel>().AddImmortality(token.Owner, this);
            GlobalContext.GetSignal<Features.PlayerSystem.Signals.PlayerReceivedDamageSignal>().AddListener(OnPlayerReceivedDamage);
        }

        private void OnPlayerReceivedDamage(DamageResult damageVo)
        {
            // Damage to other players is ignored. A hit that leaves the owner at exactly 0
            // hitpoints triggers the heal.
            if (damageVo.Target == token.Owner && token.Owner.Hitpoints <= 0)
            {
                RevivePlayer();
            }
        }

        private void RevivePlayer()
        {
            // Unsubscribing first means no later damage signal can trigger a second heal from this
            // token.
            GlobalContext.GetSignal<Features.PlayerSystem.Signals.PlayerReceivedDamageSignal>().RemoveListener(OnPlayerReceivedDamage);
            var health = SpellDefinition.GetCalculatedPower(token.TokenLevel, reviveHealth);
            token.Owner.Heal(health);
            GlobalContext.GetModel<IMatchDamageModel>().RemoveImmortality(token.Owner, this);
            // The destruction is reported as coming from an effect, carrying the owner and the
            // token's mana type.
            GlobalContext.GetSignal<Features.GridSystem.Signals.DestroyGridEntrySignal>().Dispatch(token.GridEntry,
                new Features.GridSystem.VOs.GridEntryDestroyEventVO(Features.GridSystem.Helpers.EDestructionSources.Effect, token.Owner, token.ManaType));
        }

        protected override void Detach(bool isCleanupOnly)
        {
            if (isCleanupOnly == false)
            {
                GlobalContext.GetModel<IMatchDamageModel>().RemoveImmortality(token.Owner, this);
            }
            GlobalContext.GetSignal<Features.PlayerSystem.Signals.PlayerReceivedDamageSignal>().RemoveListener(OnPlayerReceivedDamage);
            base.Detach(isCleanupOnly);
        }
    }
}
