/*
 * When the owner's blocked grid is cleared, this fires EffectApplied, destroys its own grid entry
 * and schedules level-scaled damage to the owner after effectDelay ticks. The owner is both the
 * dealer and the target of that damage. On detach, the base detach runs before the clear listener
 * is removed.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
    using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.DamageSources;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Services;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Helpers;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
    using GameUtilities.Communication.Registries.impl;
    using CodeStage.AntiCheat.ObscuredTypes;

    public class IceTokenEffect : ATokenEffect
    {
        private readonly ObscuredInt clearBoardDamage;
        private readonly ObscuredInt effectDelay;

        public IceTokenEffect(ObscuredInt clearBoardDamage, ObscuredInt effectDelay)
        {
            this.clearBoardDamage = clearBoardDamage;
            this.effectDelay = effectDelay;
        }

        protected override void AttachTo(TokenEntryAttachment token)
        {
            base.AttachTo(token);

            GlobalContext.GetSignal<BlockedGridClearedSignal>()
                         .AddListener(OnBlockedGridCleared);
        }

        protected override void Detach(bool isCleanupOnly)
        {
            base.Detach(isCleanupOnly);

            GlobalContext.GetSignal<BlockedGridClearedSignal>()
                         .RemoveListener(OnBlockedGridCleared);
        }

        private void OnBlockedGridCleared(BlockedGridClearVO clearVo)
        {
            // The handler ignores clears on other players' grids and does nothing while the effect
            // is detached.
            if (token == null || token.Owner != clearVo.Player)
            {
                return;
            }

            FireEvent(ETokenEvents.EffectApplied);

            // Definition, level and owner are copied into locals before the entry is destroyed, so
            // the scheduled callback does not depend on the token still being attached when it
            // runs.
            var definition = token.Definition;
            var tokenLevel = token.TokenLevel;
            var tokenOwner = token.Owner;

            GlobalContext.GetSignal<DestroyGridEntrySignal>()
                         .Dispatch(token.GridEntry, new GridEntryDestroyEventVO(EDestructionSources.Effect, token.Owner, token.ManaType));

            // The target tick is the current tick plus the delay; for example, current tick 120
            // with delay 3 runs the callback at tick 123.
            GlobalContext.GetService<MatchTickService>()
                         .ExecuteInTick(
                             (int)GlobalContext.GetModel<IMatchStateModel>().CurrentTick + effectDelay,
                             () =>
                                 {
                                     // Power is computed when the callback runs, from the captured
                                     // level.
                                     ObscuredInt damage = SpellDefinition.GetCalculatedPower(tokenLevel, clearBoardDamage);
                                     DealDamageVO damageVo = DealDamageVO.Create(
                                          tokenOwner, tokenOwner, damage, new TokenDamageSource(definition));
                                     GlobalContext.GetService<MatchDamageService>()
                                                  .DealDamage(damageVo);
                                 });
        }
    }
}
