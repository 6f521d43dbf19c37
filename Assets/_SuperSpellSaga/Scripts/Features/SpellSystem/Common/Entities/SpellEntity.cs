/*
 * Holds one spell cast with its effect entries and runs the entries whose trigger matches when a
 * trigger fires. Each matching entry gets its own clone of the cast, targets from its selector,
 * then executes its effect; hit triggers then dispatch a hit signal.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Assets.GameToolBox.GameUtilities.Pooling.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Entities
{
    public class SpellEntity
    {
        /// <summary>
        /// Starts with the original cast; registered clones are appended once each.
        /// </summary>
        public readonly List<SpellCastVO> CastVos;

        public SpellCastVO OriginalCast { get; private set; }
        /// <summary>
        /// Set true by an OnCast trigger and never reset here.
        /// </summary>
        private bool casted;

        private readonly List<SpellEffectEntry> effectEntries;

        public SpellEntity(SpellCastVO spellOriginalCast, List<SpellEffectEntry> effectEntries)
        {
            OriginalCast = spellOriginalCast;
            CastVos = new List<SpellCastVO>();
            CastVos.Add(OriginalCast);

            casted = false;
            this.effectEntries = effectEntries;
        }

        public void RegisterCastClone(SpellCastVO cast)
        {
            if (!CastVos.Contains(cast))
                CastVos.Add(cast);
        }

        /// <summary>
        /// Triggers with no matching entry still reach the signal dispatch, so an OnHit signal is
        /// sent even without OnHit effects.
        /// </summary>
        public void FireTrigger(ESpellEffectTriggers trigger, SpellCastVO castVo, object triggerData = null)
        {
            if (trigger == ESpellEffectTriggers.OnCast)
            {
                casted = true;
            }

            foreach (SpellEffectEntry entry in effectEntries)
            {
                if (entry.Trigger == trigger)
                {
                    // Each entry works on a separate clone, so the trigger data and the target
                    // list rebuilt below are set on that clone rather than on the castVo passed
                    // in.
                    SpellCastVO clonedCast = castVo.Clone(true);

                    if (triggerData != null)
                    {
                        clonedCast.SetSpellCastParameter(ESpellCastParameters.TRIGGER_DATA, triggerData, false);
                    }

                    CollectTargets(clonedCast, entry.TargetSelector);
                    entry.GetEffect().Execute(clonedCast);
                }
            }
            // Signals carry the castVo passed in, not the per-entry clones, and go out after all
            // effects have run.
            DispatchSpellEffectSignals(trigger, castVo);
        }

        /// <summary>
        /// Replaces the cast's targets with the selector's picks, wrapping each player in a target
        /// VO, then returns the pooled list.
        /// </summary>
        private void CollectTargets(SpellCastVO castVo, ISpellTargetSelector selector)
        {
            List<SuperSpellPlayer> tempTargets = ListPool<SuperSpellPlayer>.Get();
            selector.SelectTargets(castVo, tempTargets);
            castVo.Targets.Clear();

            foreach (SuperSpellPlayer target in tempTargets)
            {
                castVo.Targets.Add(new SpellCastTargetVO(castVo, target));
            }

            ListPool<SuperSpellPlayer>.Pool(tempTargets);
        }

        private void DispatchSpellEffectSignals(ESpellEffectTriggers trigger, SpellCastVO castVo)
        {
            // OnHit sends true and OnNonDamageHit sends false as the first signal argument; other
            // triggers send nothing.
            switch (trigger)
            {
                case ESpellEffectTriggers.OnHit:
                    GlobalContext.GetSignal<SpellHitReceivedSignal>().Dispatch(true, castVo);
                    break;
                case ESpellEffectTriggers.OnNonDamageHit:
                    GlobalContext.GetSignal<SpellHitReceivedSignal>().Dispatch(false, castVo);
                    break;
                default:
                    break;
            }
        }
    }
}
