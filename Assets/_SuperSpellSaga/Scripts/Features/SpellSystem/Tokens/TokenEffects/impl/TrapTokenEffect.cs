/*
 * Holds a token until its entry reaches the bottom row, then destroys it and deals damage. Once
 * attached, it listens for grid updates; the first update that finds the token at Y 0 or below
 * unsubscribes and schedules TriggerTrap destroyDelayTicks later. TriggerTrap fires EffectApplied,
 * destroys the token's entry and schedules the damage a further damageDelayTicks later.
 */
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
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    /// <summary>
    /// Destroys the token this is attached to and deals damage
    /// </summary>
    public class TrapTokenEffect : ATokenEffect
    {
        private readonly ObscuredInt damage;
        private readonly ObscuredInt destroyDelayTicks;
        private readonly ObscuredInt damageDelayTicks;

        public TrapTokenEffect(ObscuredInt damage, ObscuredInt destroyDelayTicks, ObscuredInt damageDelayTicks)
        {
            this.damage = damage;
            this.destroyDelayTicks = destroyDelayTicks;
            this.damageDelayTicks = damageDelayTicks;
        }

        protected override void AttachTo(TokenEntryAttachment entry)
        {
            base.AttachTo(entry);

            GlobalContext.GetSignal<UpdateGridsSignal>().AddListener(OnGridUpdated);
        }

        protected override void Detach(bool isCleanupOnly)
        {
            GlobalContext.GetSignal<UpdateGridsSignal>().RemoveListener(OnGridUpdated);

            base.Detach(isCleanupOnly);
        }

        private void OnGridUpdated()
        {
            // The token field is null after detach, so an update that arrives afterward does
            // nothing.
            if (token == null) //Detached
            {
                return;
            }

            // Anything above the bottom row keeps waiting for the next grid update.
            if (token.GridEntry.Coordinates.Y > 0)
            {
                return;
            }

            // Unsubscribing here means the trap is scheduled only once, even if more grid updates
            // arrive while the token is still at the bottom.
            GlobalContext.GetSignal<UpdateGridsSignal>().RemoveListener(OnGridUpdated);

            // Example: at tick 10 with destroyDelayTicks 2, TriggerTrap runs at tick 12.
            GlobalContext.GetService<MatchTickService>().ExecuteInTick(
                (int)GlobalContext.GetModel<IMatchStateModel>().CurrentTick + (int)destroyDelayTicks,
                TriggerTrap);
        }

        private void TriggerTrap()
        {
            // The token may have been detached between scheduling and execution, for instance if
            // it was destroyed by something else first.
            if (token == null) //Detached
            {
                return;
            }

            FireEvent(ETokenEvents.EffectApplied);

            // The definition, level and owner are copied out before destruction so the delayed
            // damage closure does not read the token, which can be null by then.
            var tokenDefinition = token.Definition;
            var tokenLevel = token.TokenLevel;
            var tokenOwner = token.Owner;

            //Destroy self
            GlobalContext.GetSignal<DestroyGridEntrySignal>().Dispatch(token.GridEntry,
                new GridEntryDestroyEventVO(EDestructionSources.Effect, token.Owner, token.ManaType));

            //Deal damage
            GlobalContext.GetService<MatchTickService>().ExecuteInTick(
                (int)GlobalContext.GetModel<IMatchStateModel>().CurrentTick + (int)damageDelayTicks,
                () =>
                {
                    // The damage is computed from the captured level and the base damage when the
                    // delayed callback runs, not when the trap triggers.
                    var damageVo =
                        SpellDefinition.GetCalculatedPower(tokenLevel, damage);

                    var dealDamageVo = DealDamageVO.Create(tokenOwner, tokenOwner, damageVo,
                        new TokenDamageSource(tokenDefinition));

                    GlobalContext.GetService<MatchDamageService>().DealDamage(dealDamageVo);
                });
        }
    }
}
