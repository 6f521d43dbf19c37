/*
 * Picks a player with a target selector and stores it as the cast's effect proxy. Other effects,
 * such as CloneEntrySpellEffect and DestroyGridEntriesSpellEffect, read that proxy from
 * castVo.EffectProxy. Only the first selected player is used, and the cast's targets are left as
 * they are.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets.GameToolBox.GameUtilities.Pooling.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Calculates and sets a spell effect for the cast that acts as a proxy for other spell effect
    /// </summary>
    public class ChangeEffectProxySpellEffect : ASpellEffect
    {
        private readonly ISpellTargetSelector targetSelector;

        public ChangeEffectProxySpellEffect(ISpellTargetSelector targetSelector)
        {
            this.targetSelector = targetSelector;
        }

        public override void Execute(SpellCastVO castVo)
        {
            // With no selector the proxy is left unchanged.
            if (targetSelector != null)
            {
                List<SuperSpellPlayer> targets = ListPool<SuperSpellPlayer>.Get();
                targetSelector.SelectTargets(castVo, targets);

                // When the selector finds nobody, the existing proxy stays in place.
                if (targets.Count > 0)
                {
                    castVo.EffectProxy = targets[0];
                }

                // The pooled list goes back after use, so no reference to it may be kept.
                ListPool<SuperSpellPlayer>.Pool(targets);
            }

            base.Execute(castVo);
        }

        public override ISpellEffect Clone()
        {
            return new ChangeEffectProxySpellEffect(targetSelector);
        }
    }
}
