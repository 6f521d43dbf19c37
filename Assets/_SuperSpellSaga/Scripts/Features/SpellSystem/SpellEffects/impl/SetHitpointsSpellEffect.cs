/*
 * Computes, per target, a target hitpoint value from max hitpoints, percentage and static delta,
 * turns it into a signed change against the current hitpoints and clamps it when maxDelta is
 * positive. A loss may be routed through DamageEffectComponent; a gain, or a loss not handled as
 * damage, goes through HitpointModificationComponent. Targets whose change is zero are skipped.
 */
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Sets each target's hitpoints to a percentage of its max hitpoints plus a static delta. A
    /// positive maxDelta caps how far the hitpoints move (0 or less: no cap). A loss goes through
    /// the damage pipeline when doHandleAsDamage is set; otherwise hitpoints are changed directly.
    /// Succeeds when a target's hitpoints changed.
    /// </summary>
    public class SetHitpointsSpellEffect : ASpellEffect
    {
        private readonly ObscuredBool doHandleAsDamage;
        private readonly ObscuredInt hitpointPercentage;
        private readonly ObscuredInt staticDelta;
        private readonly ObscuredInt maxDelta;

        public SetHitpointsSpellEffect(ObscuredBool doHandleAsDamage, ObscuredInt hitpointPercentage, ObscuredInt staticDelta, ObscuredInt maxDelta)
        {
            this.doHandleAsDamage = doHandleAsDamage;
            this.hitpointPercentage = hitpointPercentage;
            this.staticDelta = staticDelta;
            this.maxDelta = maxDelta;
        }

        public override void Execute(SpellCastVO castVo)
        {
            bool changed = false;
            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                SuperSpellPlayer player = target.Player;
                // Multiplication comes before the division, so only one truncation happens: max
                // 150 at 33 % gives 4950 / 100 = 49, plus staticDelta.
                int newHitpoints = (int)player.MaxHitpoints * (int)hitpointPercentage / 100 + (int)staticDelta;
                int delta = newHitpoints - (int)player.Hitpoints;

                if (maxDelta > 0)
                {
                    // Example: max 100, 50 %, staticDelta 10 gives 60; at 90 current hitpoints
                    // delta is -30, and maxDelta 20 clamps it to -20.
                    delta = Mathf.Clamp(delta, -(int)maxDelta, (int)maxDelta);
                }

                if (delta == 0)
                {
                    continue;
                }

                if (delta < 0 && doHandleAsDamage)
                {
                    // The damage component is given a positive amount, hence the negation.
                    new DamageEffectComponent().Execute(player, -delta, castVo);
                }
                else
                {
                    new HitpointModificationComponent().Execute(player, delta, castVo);
                }
                // Set once any change was handed to a component, whatever the component then does
                // with it; Failure is reported only when every target was skipped or there were no
                // targets.
                changed = true;
            }

            FinishExecution(changed ? DefaultSpellEffectResult.Success : DefaultSpellEffectResult.Failure);
        }

        public override ISpellEffect Clone()
        {
            return new SetHitpointsSpellEffect(doHandleAsDamage, hitpointPercentage, staticDelta, maxDelta);
        }
    }
}
