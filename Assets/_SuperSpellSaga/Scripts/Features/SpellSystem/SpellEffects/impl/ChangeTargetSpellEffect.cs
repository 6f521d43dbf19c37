/*
 * Replaces the cast's target list with the players chosen by a target selector, so effects that
 * run later in the same cast act on the new targets. Each chosen player gets a fresh
 * SpellCastTargetVO tied to this cast.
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
    /// Changes the targets of a spell effect
    /// </summary>
    public class ChangeTargetSpellEffect : ASpellEffect
    {
        private readonly ISpellTargetSelector targetSelector;

        public ChangeTargetSpellEffect(ISpellTargetSelector targetSelector)
        {
            this.targetSelector = targetSelector;
        }

        public override void Execute(SpellCastVO castVo)
        {
            // With no selector the existing targets are kept untouched.
            if (targetSelector != null)
            {
                List<SuperSpellPlayer> targetPlayers = ListPool<SuperSpellPlayer>.Get();
                targetSelector.SelectTargets(castVo, targetPlayers);

                // The list is cleared before refilling, so an empty selection leaves the cast with
                // no targets at all.
                castVo.Targets.Clear();

                foreach (SuperSpellPlayer target in targetPlayers)
                {
                    castVo.Targets.Add(new SpellCastTargetVO(castVo, target));
                }

                // The pooled list is returned once its players are copied into new target records.
                ListPool<SuperSpellPlayer>.Pool(targetPlayers);
            }

            base.Execute(castVo);
        }

        public override ISpellEffect Clone()
        {
            return new ChangeTargetSpellEffect(targetSelector);
        }
    }
}
