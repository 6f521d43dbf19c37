/*
 * Deals damage when this token's grid entry is destroyed by timeout. It listens on the entry's own
 * event signal rather than a global one. The damage is scaled by token level and dealt from the
 * token's creator to its owner, tagged with a token damage source. It goes through
 * MatchDamageService, and EffectApplied fires afterward. Destruction from any other source deals
 * nothing.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.DamageSources;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Services;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
    using GameUtilities.Communication.Registries.impl;
    using CodeStage.AntiCheat.ObscuredTypes;

    public class DamageOnDestroyTokenEffect : ATokenEffect
    {
        private readonly ObscuredInt damageOnDestroy;

        public DamageOnDestroyTokenEffect(ObscuredInt damageOnDestroy)
        {
            this.damageOnDestroy = damageOnDestroy;
        }

        protected override void AttachTo(TokenEntryAttachment token)
        {
            base.AttachTo(token);

            // Subscribing on the entry's own signal means only this token's events arrive, so no
            // owner or entry check is needed.
            token.GridEntry.EventSignal.AddListener(OnEntryEventOccured);
        }

        protected override void Detach(bool isCleanupOnly)
        {
            token.GridEntry.EventSignal.RemoveListener(OnEntryEventOccured);

            base.Detach(isCleanupOnly);
        }

        private void OnEntryEventOccured(IGridEntryEventVO eventVo)
        {
            // Events that are not destroy events are ignored.
            if (eventVo is GridEntryDestroyEventVO destroyEvent)
            {
                OnDestroyed(destroyEvent);
            }
        }

        private void OnDestroyed(GridEntryDestroyEventVO eventVo)
        {
            // Only expiry by timeout triggers damage; destruction by effects or other sources does
            // not.
            if (eventVo.Source == EDestructionSources.Timeout)
            {
                var damage = SpellDefinition.GetCalculatedPower(token.TokenLevel, damageOnDestroy);
                // The creator is the dealer and the owner is the target, so the token hurts the
                // player whose grid holds it.
                var damageVo = DealDamageVO.Create(token.Creator, token.Owner, damage, new TokenDamageSource(token.Definition));
                GlobalContext.GetService<MatchDamageService>()
                             .DealDamage(damageVo);

                FireEvent(Helpers.ETokenEvents.EffectApplied);
            }
        }
    }
}
